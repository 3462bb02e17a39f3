/*
 * Builds flat rows for a financial-accounting export, one property per exported column, and can
 * merge a group of such rows into one. The grouping constructor takes the first row of a list as a
 * template and copies its columns. It replaces Amount with the sum over every row, and Laufnummer
 * is the only property it leaves at its default. Rows in a list are expected to agree on the
 * copied columns, because the second and later rows are read only for Amount. ToString reports
 * Bezeichnung alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Model
{
    public class FibuDataExportModel
    {
        /// <summary>
        /// Merges a pre-grouped list into one row. For example, three rows with Amount 10.5, null
        /// and 4.5 yield one row with Amount 15, and every other copied column is taken from the
        /// first row.
        /// </summary>
        public FibuDataExportModel(List<FibuDataExportModel> grouped)
        {
            // FirstOrDefault gives null for a null list, for an empty list and for a list whose
            // first element is null, so all three cases land in the early return below.
            var template = grouped?.FirstOrDefault();

            // Returning here leaves every property at its default, so Amount stays null. After a
            // successful merge Amount is never null, since Sum over double? skips nulls and gives
            // 0 when all of them are null.
            if (template == null)
                return;

            // Group-level Grouping
            this.Bezeichnung = template.Bezeichnung;
            this.Zusatz = template.Zusatz;
            this.Mandant = template.Mandant;

            // Summation
            this.Amount = grouped.Sum(x => x.Amount);

            // All other element, the instance can handle them due to the Grouping-Conditions
            FibuSollNo = template.FibuSollNo;
            // From here on every column is copied one-to-one from the first row and none is
            // compared with the other rows, so a differing value in a later row is lost without
            // notice. Laufnummer is absent from this list and keeps 0.
            FibuSollDE = template.FibuSollDE;
            FibuSollFR = template.FibuSollFR;
            FibuSollIT = template.FibuSollIT;
            FibuSollEN = template.FibuSollEN;
            FibuHabenNo = template.FibuHabenNo;
            FibuHabenDE = template.FibuHabenDE;
            FibuHabenFR = template.FibuHabenFR;
            FibuHabenIT = template.FibuHabenIT;
            FibuHabenEN = template.FibuHabenEN;
            KstSollNo = template.KstSollNo;
            KstSollDE = template.KstSollDE;
            KstSollFR = template.KstSollFR;
            KstSollIT = template.KstSollIT;
            KstSollEN = template.KstSollEN;
            KstHabenNo = template.KstHabenNo;
            KstHabenDE = template.KstHabenDE;
            KstHabenFR = template.KstHabenFR;
            KstHabenIT = template.KstHabenIT;
            KstHabenEN = template.KstHabenEN;
            EmplKey = template.EmplKey;
            EmplNo = template.EmplNo;
            EmplName = template.EmplName;
            EmplFirstName = template.EmplFirstName;
            LLKey = template.LLKey;
            LLShort = template.LLShort;
            LLBezeichnung = template.LLBezeichnung;
            LLDate = template.LLDate;
            LLAccountingDate = template.LLAccountingDate;
            SalCodeKey = template.SalCodeKey;
            SalCodeNo = template.SalCodeNo;
            SalCodeCaptionDE = template.SalCodeCaptionDE;
            SalCodeCaptionFR = template.SalCodeCaptionFR;
            SalCodeCaptionIT = template.SalCodeCaptionIT;
            SalCodeCaptionEN = template.SalCodeCaptionEN;
            AccDate = template.AccDate;
            AccFixed = template.AccFixed;
            AccDescription = template.AccDescription;
            View3HabenNo = template.View3HabenNo;
            View3HabenDE = template.View3HabenDE;
            View3HabenFR = template.View3HabenFR;
            View3HabenIT = template.View3HabenIT;
            View3HabenEN = template.View3HabenEN;
            View3SollNo = template.View3SollNo;
            View3SollDE = template.View3SollDE;
            View3SollFR = template.View3SollFR;
            View3SollIT = template.View3SollIT;
            View3SollEN = template.View3SollEN;
            View3HabenValue = template.View3HabenValue;
            SHFaktor = template.SHFaktor;
            FibuSollView3Active = template.FibuSollView3Active;
            FibuSollView4Active = template.FibuSollView4Active;
            FibuHabenView3Active = template.FibuHabenView3Active;
            FibuHabenView4Active = template.FibuHabenView4Active;
            TopalID_KstSoll = template.TopalID_KstSoll;
            TopalGUID_KstSoll = template.TopalGUID_KstSoll;
            TopalID_KstHaben = template.TopalID_KstHaben;
            TopalGUID_KstHaben = template.TopalGUID_KstHaben;
            TopalID_Sicht3Haben = template.TopalID_Sicht3Haben;
            TopalGUID_Sicht3Haben = template.TopalGUID_Sicht3Haben;
            TopalID_Sicht3Soll = template.TopalID_Sicht3Soll;
            TopalGUID_Sicht3Soll = template.TopalGUID_Sicht3Soll;
            TopalID_FibuHaben = template.TopalID_FibuHaben;
            TopalGUID_FibuHaben = template.TopalGUID_FibuHaben;
            TopalID_FibuSoll = template.TopalID_FibuSoll;
            TopalGUID_FibuSoll = template.TopalGUID_FibuSoll;
            MwstIsoHaben = template.MwstIsoHaben;
            MwstCodeHaben = template.MwstCodeHaben;
            MwstBeschreibungHaben = template.MwstBeschreibungHaben;
            MwstKontoHaben = template.MwstKontoHaben;
            MwstInklusiveHaben = template.MwstInklusiveHaben;
            MwstVorsteuerHaben = template.MwstVorsteuerHaben;
            MwstSatzHaben = template.MwstSatzHaben;
            MwstQuoteHaben = template.MwstQuoteHaben;
            MwstIsoSoll = template.MwstIsoSoll;
            MwstCodeSoll = template.MwstCodeSoll;
            MwstBeschreibungSoll = template.MwstBeschreibungSoll;
            MwstKontoSoll = template.MwstKontoSoll;
            MwstInklusiveSoll = template.MwstInklusiveSoll;
            MwstVorsteuerSoll = template.MwstVorsteuerSoll;
            MwstSatzSoll = template.MwstSatzSoll;
            MwstQuoteSoll = template.MwstQuoteSoll;
            JobDepartmentNr = template.JobDepartmentNr;
            JobDepartmentDE = template.JobDepartmentDE;
            JobDepartmentIT = template.JobDepartmentIT;
            JobDepartmentEN = template.JobDepartmentEN;
            JobDepartmentFR = template.JobDepartmentFR;
        }

        /// <summary>
        /// Leaves all properties at their defaults for callers that fill a row column by column;
        /// Amount starts as null, not 0.
        /// </summary>
        public FibuDataExportModel()
        {
        }

        /// <summary>
        /// The grouping constructor does not set this, so a merged row always starts with 0 here
        /// and any numbering has to happen after merging.
        /// </summary>
        public int Laufnummer { get; set; }

        public string Bezeichnung { get; set; }
        public string Zusatz { get; set; }
        public string Mandant { get; set; }

        /// <summary>
        /// Nullable, so an unset amount can be told apart from 0 until the row passes through the
        /// grouping constructor, whose Sum turns an all-null group into 0.
        /// </summary>
        public double? Amount { get; set; }

        public string FibuSollNo { get; set; }
        public string FibuSollDE { get; set; }
        public string FibuSollFR { get; set; }
        public string FibuSollIT { get; set; }
        public string FibuSollEN { get; set; }
        
        public string FibuHabenNo { get; set; }
        public string FibuHabenDE { get; set; }
        public string FibuHabenFR { get; set; }
        public string FibuHabenIT { get; set; }
        public string FibuHabenEN { get; set; }

        public string KstSollNo { get; set; }
        public string KstSollDE { get; set; }
        public string KstSollFR { get; set; }
        public string KstSollIT { get; set; }
        public string KstSollEN { get; set; }

        public string KstHabenNo { get; set; }
        public string KstHabenDE { get; set; }
        public string KstHabenFR { get; set; }
        public string KstHabenIT { get; set; }
        public string KstHabenEN { get; set; }

        /// <summary>
        /// EmplKey is nullable while LLKey and SalCodeKey below are plain ints, so a missing
        /// EmplKey reads as null but a missing LLKey or SalCodeKey reads as 0.
        /// </summary>
        public int? EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }

        public int LLKey { get; set; }
        public string LLShort { get; set; }
        public string LLBezeichnung { get; set; }
        public DateTime? LLDate { get; set; }
        public DateTime? LLAccountingDate { get; set; }

        public int SalCodeKey { get; set; }
        public string SalCodeNo { get; set; }
        public string SalCodeCaptionDE { get; set; }
        public string SalCodeCaptionFR { get; set; }
        public string SalCodeCaptionIT { get; set; }
        public string SalCodeCaptionEN { get; set; }

        public DateTime? AccDate { get; set; }
        public string AccFixed { get; set; }
        public string AccDescription { get; set; }

        public string View3HabenNo { get; set; }
        public string View3HabenDE { get; set; }
        public string View3HabenFR { get; set; }
        public string View3HabenIT { get; set; }
        public string View3HabenEN { get; set; }

        public string View3SollNo { get; set; }
        public string View3SollDE { get; set; }
        public string View3SollFR { get; set; }
        public string View3SollIT { get; set; }
        public string View3SollEN { get; set; }

        public string View3HabenValue { get; set; }

        public int SHFaktor { get; set; }

        /// <summary>
        /// These four columns are plain ints copied from the first row; the grouping constructor
        /// does not combine them across rows.
        /// </summary>
        public int FibuSollView3Active { get; set; }
        public int FibuSollView4Active { get; set; }
        public int FibuHabenView3Active { get; set; }
        public int FibuHabenView4Active { get; set; }

        /// <summary>
        /// Each Topal pair holds a nullable int ID next to a GUID string, and the grouping
        /// constructor copies both members of a pair from the same template row.
        /// </summary>
        public int? TopalID_KstSoll { get; set; }
        public string TopalGUID_KstSoll { get; set; }
        public int? TopalID_KstHaben { get; set; }
        public string TopalGUID_KstHaben { get; set; }
        public int? TopalID_Sicht3Haben { get; set; }
        public string TopalGUID_Sicht3Haben { get; set; }
        public int? TopalID_Sicht3Soll { get; set; }
        public string TopalGUID_Sicht3Soll { get; set; }
        public int? TopalID_FibuHaben { get; set; }
        public string TopalGUID_FibuHaben { get; set; }
        public int? TopalID_FibuSoll { get; set; }
        public string TopalGUID_FibuSoll { get; set; }

        public string MwstIsoHaben { get; set; }
        public string MwstCodeHaben { get; set; }
        public string MwstBeschreibungHaben { get; set; }
        public string MwstKontoHaben { get; set; }
        /// <summary>
        /// The Mwst flags are non-nullable bool and default to false, while the rate and quote
        /// below are double? and default to null.
        /// </summary>
        public bool MwstInklusiveHaben { get; set; }
        public bool MwstVorsteuerHaben { get; set; }
        public double? MwstSatzHaben { get; set; }
        public double? MwstQuoteHaben { get; set; }

        public string MwstIsoSoll { get; set; }
        public string MwstCodeSoll { get; set; }
        public string MwstBeschreibungSoll { get; set; }
        public string MwstKontoSoll { get; set; }
        public bool MwstInklusiveSoll { get; set; }
        public bool MwstVorsteuerSoll { get; set; }
        public double? MwstSatzSoll { get; set; }
        public double? MwstQuoteSoll { get; set; }

        public string JobDepartmentNr { get; set; }
        public string JobDepartmentDE { get; set; }
        public string JobDepartmentIT { get; set; }
        public string JobDepartmentEN { get; set; }
        public string JobDepartmentFR { get; set; } 

        /// <summary>
        /// Only Bezeichnung is printed, so rows that differ in amount or accounts look identical in
        /// logs.
        /// </summary>
        public override string ToString() {
            return $"FibuDataExportModel[Bezeichnung:{Bezeichnung}]";
        }
    }
}
