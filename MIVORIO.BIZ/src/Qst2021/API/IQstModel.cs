using MIVORIO.BIZ.Model;
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Qst2021.API
{
    /// <summary>
    /// Withholding tax model of one person for one year. The Kum methods add up values from the
    /// start of the model up to the given date.
    /// </summary>
    public interface IQstModel
    {
        /// <summary>
        /// Resets all Values that are used during the calculation in order to improve performance 
        /// </summary>
        void CleanTemporaryColumns();

        /// <summary>
        /// Gets the Year of the MOdel 
        /// </summary>
        int Year { get; }
        /// <summary>
        /// returns the Person 
        /// </summary>
        PersStruct Person { get; }

        /// <summary>
        /// Get Qst Code History for the given Person 
        /// </summary>
        /// <param name="date"> Code Date </param>
        /// <returns> A valid Qst code history </returns>
        sal_mitarbQstCodeHist GetQstCodeHist(DateTime date);

        /// <summary>
        /// Add a bunch of Models
        /// </summary>
        /// <param name="entries"> the entries that should be added </param>
        void AddRange(List<IQstModelEntry> entries);

        /// <summary>
        /// Adds a single model entry
        /// </summary>
        void Add(IQstModelEntry entry);

        /// <summary>
        /// Returns the whole data of the model including the nachzahlung
        /// </summary>
        List<IQstModelEntry> Data { get; }

        /// <summary>
        /// returns a list of months that this Model consists of 
        /// </summary>
        List<IQstModelEntry> MonthlyData { get; }

        /// <summary>
        /// Returns a list of months that are deemed as "nachzahlung" aka, the Person was QST Employee before
        /// </summary>
        List<IQstModelEntry> Nachzahlungen { get; }


        /// <summary>
        /// Mapping of Lart codes to periodic wage types that carry the CH days per year flag.
        /// </summary>
        IReadOnlyDictionary<int, sal_lohnarten> PeriodischeLohnartenMitCHTgeJahrFlag { get; }

        /// <summary>
        /// The same mapping for the aperiodic wage types.
        /// </summary>
        IReadOnlyDictionary<int, sal_lohnarten> AperiodischeLohnartenMitCHTgeJahrFlag { get; }

        /// <summary>
        /// Returns a mapping of the Lart codes of aperiodic Lohnarten to the assigned Lohnart
        /// </summary>
        IReadOnlyDictionary<int, sal_lohnarten> AperiodischeLohnarten { get; }

        /// <summary>
        /// Returns a mapping of the Lart codes of periodic Lohnarten to the assigned Lohnart
        /// </summary>
        IReadOnlyDictionary<int, sal_lohnarten> PeriodischeLohnarten { get; }


        /// <summary>
        /// Gets a mapping of the Lart codes of all Lohnarten to the assigned Lohnart
        /// </summary>
        IReadOnlyDictionary<int, sal_lohnarten> Lohnarten { get; }

        /// <summary>
        /// Get the SVDays from the begin of the Model to the given Date
        /// </summary>
        /// <param name="date"> the reference date </param>
        /// <returns> the sv Auswertung tage kumnuliert until the given date is reached </returns>
        int GetSVTageKumuliert(DateTime date);

        /// <summary>
        /// Get the Qst work days from the begin of the Model to the given Date
        /// </summary>
        /// <param name="date"> reference Date </param>
        /// <returns> the cumnulated Qst worked days </returns>
        int GetQstTageKumuliert(DateTime date);


        /// <summary>
        /// The entries are stored in date order as a linked list, so a calculation can move through
        /// the following months from a node.
        /// </summary>
        LinkedListNode<IQstModelEntry> First();

        /// <summary>
        /// Returns the node for the month of the date, or null if there is none.
        /// </summary>
        LinkedListNode<IQstModelEntry> FindNode(DateTime date);

        /// <summary>
        /// Node of the month in which the person leaves.
        /// </summary>
        LinkedListNode<IQstModelEntry> FindAustrittsNode();

        /// <summary>
        /// Gets the Lohn for the calculation of the QST 
        ///
        /// Reference Weisung Pt. 9.7.1 
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <returns> The QST Lohn for the aperiodic payments </returns>
        double GetQstAperiodischLohnKum(DateTime date);

        /// <summary>
        /// Gets the Lohn for the calculation of the QST 
        /// 
        /// Reference Weisung Pt. 9.7.1 
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <returns> The QST Lohn for the periodic payments </returns>
        double GetQstPeriodischLohnKum(DateTime date);

        /// <summary>
        /// Gets the Korrektur Lohn for a given Date(Month) 
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <returns> Correction Betrag A010 </returns>
        double GetKorrektur(DateTime date);

        /// <summary>
        /// Gets the Lohn Korrektur for a given Date (Month)
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <returns> A265 </returns>
        double GetLohnKorrektur(DateTime date);

        /// <summary>
        /// Days worked in Switzerland added up to the date; a double, so part days are possible.
        /// </summary>
        double GetQstCHTageKum(DateTime date);

        /// <summary>
        /// Effective working days added up to the date.
        /// </summary>
        double GetArbeitsTageKum(DateTime date);

        /// <summary>
        /// Gets wieder eine AHV Auswertung AHV Lohn 
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <returns></returns>
        double GetQstSBLohnJahr(DateTime date);

        /// <summary>
        /// Gets Roundet Reference Pt. Weisung 11.1.1  
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <returns></returns>
        double GetQstSBLohn(DateTime date);

        /// <summary>
        /// Gets all Lohn Codes with a given lohnart from the Model that are QST Effektiv 
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <param name="code">the lohncode to query </param>
        /// <returns> Sum of a lohncode over a given months</returns>
        double GetQstLohnByCode(DateTime date, string code);

        /// <summary>
        /// Gets all Lohn Codes with a given lohnart from the Model that are QST Effektiv 
        /// </summary>
        /// <param name="date"> Date of to consider </param>
        /// <param name="code">the lohncode to query </param>
        /// <returns> Sum of a lohncode over a given months</returns>
        double GetQstLohnKumByCode(DateTime date, string code);

        /// <param name="date"> Date of to consider </param>
        /// <param name="code">the lohncode to query </param>
        /// <returns> sum of all Qst Betrag by a given lohncode </returns>
        double GetQstBetragSumByCode(DateTime date, string code);


        /// <summary>
        /// Withholding tax amount of one code for the month of the date, where the sum overload
        /// adds up over months.
        /// </summary>
        double GetQstBetragByCode(DateTime date, string code);

        /// <summary>
        /// Gets the rate that applies for a code in the month of the date.
        /// </summary>
        IQstAnsatz GetzAnsatzByCode(DateTime date, string code);

        /// <summary>
        /// Balancing amount for a code at the date.
        /// </summary>
        double GetAusgleich(DateTime date, string code);


        /// <summary>
        /// Total withholding tax of all codes up to the date.
        /// </summary>
        double GetQstBetragTotal(DateTime date);

        /// <summary>
        /// Withholding tax wage added up to the date over all codes.
        /// </summary>
        double GetQstLohnKum(DateTime date);



        // ReSharper disable once IdentifierTypo
        bool HasCodeChangesWithinJahresModell { get; }

        /// <returns>returns the Corrections mapped by date </returns>
        Dictionary<DateTime, List<IQstCorrection>> Corrections { get; }

        /// <summary>
        /// Call this after entries change so that cached sums are worked out again.
        /// </summary>
        void ResetCache();
    }
}
