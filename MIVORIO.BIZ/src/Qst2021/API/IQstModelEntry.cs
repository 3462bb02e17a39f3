using System;
using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ.Qst2021.API
{
    /// <summary>
    /// Entry of the annual model that also keeps balancing amounts for each tariff code.
    /// </summary>
    public interface IQstModelEntryYear : IQstModelEntry
    {
        /// <param name="code"> the tariffcode </param>
        /// <param name="ausgleich"> the ausgleich </param>
        /// <returns> returns the ausgleich </returns>
        bool TryGetAusgleich(string code, out IQstAusgleich ausgleich);

        /// <summary>
        /// Gets mapping of all Weisung Values 
        /// </summary>
        IReadOnlyDictionary<string, IQstAusgleich> AusgleichMappings { get; }

        /// <summary>
        /// Adds a Qst Ausgleich to the list 
        /// </summary>
        /// <param name="qstAusgleich"> the ausgleich to consider </param>
        /// <returns> true if ausgleich could be added </returns>
        bool AddAusgleich(IQstAusgleich qstAusgleich);


        /// <summary>
        /// Gets the sum of all the different kinds of Ausgleiche
        /// </summary>
        /// <returns></returns>
        double GetSumAusgleiche();
    }

    /// <summary>
    /// Represents a single entry of a Person when it comes to QST =>
    /// Selected Information of the sal_jahr table with more usefull features 
    /// </summary>
    public interface IQstModelEntry
    {

        /// <summary>
        /// Corresponds to the current ll the person was qst relevant
        /// </summary>
		int SalaryCycleId { get; set; }
		/// <summary>
		/// Employment the entry belongs to.
		/// </summary>
		int EmploymentId { get; set; }

        /// <summary>
        /// The status the employee was in the specific ll 
        /// </summary>
		Lohnstatus Lohnstatus { get; set; }

        /// <summary>
        /// If person did work, was holding in prison or whatsoever
        /// </summary>
		WorkingType WorkingType { get; set; }

        /// <summary>
        /// Austrittsdatum
        /// </summary>
		DateTime? LeaveDate { get; set; }

        /// <summary>
        /// The Qst Code History 
        /// </summary>
		sal_mitarbQstCodeHist QstCodeHist { get; set; }

        /// <summary>
        /// Gets the Datatype of the Entry. If it is a nachzahlung 
        ///      or if it is 
        ///      Correction or 
        ///      monthly_data 
        /// 
        /// </summary>
        DataType DataType { get; }

        /// <summary>
        /// Returns the Datatype of the nachzahlungs entry, if it is a nachzlahung aka monthly_data!= DataType.Nachzahlung then returns <see cref="NachzahlungDataType.None"/> 
        /// </summary>
        NachzahlungDataType NachzahlungDataType { get; }

        /// <summary>
        /// Month of the entry; models look up entries by this date.
        /// </summary>
        DateTime Date { get; set; }

        /// <summary>
        /// AHV Users In wich they can save Specific informaion of the Entry Data 
        /// </summary>
		List<sal_jahr> Berechnungen { get; set; }

        /// <summary>
        /// The tariff that applies to this entry.
        /// </summary>
        QstTarifService.API.Model.IQstTarif QstTarif { get; set; }

        /// <summary>
        /// Set when the person has another employment, whose rate is BeschäftigungsgradAndere.
        /// </summary>
        bool AndereBeschäftigung { get; set; }

        /// <summary>
        /// Social insurance days in this entry.
        /// </summary>
        int SvTage { get; }

        /// <summary>
        /// Withholding tax days in this entry.
        /// </summary>
        int QstTage { get; }

        string Canton { get; }

		/// <summary>
		/// Null when no Swiss days were recorded.
		/// </summary>
		int? QstTageCH { get; set; }
        /// <summary>
        /// Get / Set Qst Code for the given Entry 
        /// </summary>
        string QstCode { get; set; }

        double BeschäftigungsgradAndere { get; set; }

        /// <summary>
        /// Gets the Beschäftigungsgrad
        /// </summary>
        double Beschäftigungsgrad { get; set; }

        /// <summary>
        /// Gets the Bechäftigungsgrad summed according to QST 
        /// </summary>
        double BeschäftigungsgradTotal { get; }

        /// <summary>
        /// Gets the Effektive Tage times the Bechäftigungsgrad Anderer 
        /// </summary>
        double ArbeitsTageEffektiv { get; }

        /// <summary>
        /// Gets a valid QST Ansatz 
        /// </summary>
        IQstAnsatz Ansatz { get; }

        /// <summary>
        /// Values added up from the start of the model to this entry.
        /// </summary>
        int SvTageKumuliert { get; }

        int QstTageKumuliert { get; }

        /// <summary>
        /// Legacy Methods would not be refactored 
        /// </summary>
        /// <returns> the Lohn of the current entry </returns>
        double GetQSTLohn();

        /// <summary>
        /// Wage for one code added up to this entry.
        /// </summary>
        double GetQSTLohnKumByCode(string code);


        /// <summary>
        /// Wage parts split into periodic and aperiodic.
        /// </summary>
        double GetQSTLohnPeriodisch();


        double GetQSTLohnAperiodisch();


        /// <summary>
        /// Rate-determining wage of this entry.
        /// </summary>
        double GetQstSBLohn();


        /// <summary>
        /// Withholding tax amount of this entry.
        /// </summary>
        double GetQSTBetrag();


        double GetQSTBetragByCode(string code);

        /// <summary>
        /// Monthly model or annual model.
        /// </summary>
        ModelType ModelType { get; }

        IQstAnsatz GetAnsatzByCode(string code);

        /// <summary>
        /// Gets A valid Entry
        /// </summary>
        List<IQstCorrection> Corrections { get; set; }


        /// <summary>
        /// gets A217 Korrektur Betrag
        /// </summary>
        double GetKorrektur();

        /// <summary>
        /// Gets A268 Korrektur Lohn
        /// </summary>
        /// <returns></returns>
        double GetLohnKorrektur();

        /// <summary>
        /// Withholding tax after corrections.
        /// </summary>
        double GetQstBetragNetto();


        double QstCHTageKumuliert { get; set; }

        double ArbeitsTageEffKum { get; }


        /// <summary>
        /// Rate-determining wages added up to this entry, split into periodic and aperiodic.
        /// </summary>
        double SBPeriodischLohnKum { get; }


        double SBAperiodischLohnKum { get; }


        /// <summary>
        /// Gross wage of the entry.
        /// </summary>
        double BruttoLohn { get; }

        /// <summary>
        /// Clears the cached values of this entry.
        /// </summary>
        void ResetCache();


        /// <summary>
        /// Set when the month has more than one payroll run and later runs follow it.
        /// </summary>
        bool HasMultipleLLAndInFollowingLL { get; }

        /// <summary>
        /// Correction amount for several payroll runs in the same month.
        /// </summary>
        double MultipleLLKorrektur { get; }


        /// <summary>
        /// Set when the entry is created in memory and not stored.
        /// </summary>
        bool Transient { get; }

        /// <summary>
        /// Gets Datatype to convert the Overrides from the persistency layer to something usefull 
        /// </summary>
        SalaryPositionOverridesMappings Overrides { get; }
    }
}
