/*
 * Converts one flat accounting export record, held in the private FibuExportRow, into a
 * FibuDataExportModel. The row carries account, cost centre, view 3, salary code, job department
 * and payroll run data, and most of these come with one text for each language (DE, FR, IT, EN).
 * CreateExportModel copies each value across and passes most strings through SecureTrim. It keeps
 * every language variant except the payroll run's short name and description, for which a
 * caller-supplied delegate picks one text. No state is shared between calls.
 */
using Commons;
using MIVORIO.BIZ.Model;
using StructureMap;
using System;

namespace MIVORIO.BIZ.Dao
{
    // ReSharper disable once InconsistentNaming
    public partial class ReWeExportData
    {
        /// <summary>
        /// Mutable field bag for one export record with no logic of its own. Its fields map to
        /// model properties with the same or close names, for example LohnlaufKey to LLKey and
        /// ShFaktor to SHFaktor.
        /// </summary>
        private sealed class FibuExportRow
        {
            /// <summary>
            /// Nullable, so a record without an amount reaches the model as null rather than zero.
            /// </summary>
            public double? Amount;
            /// <summary>
            /// Each side has a number plus four language texts. The same five-field pattern repeats
            /// for the Haben side, both cost centre sides and both view 3 sides, and every one of
            /// those strings is trimmed on copy.
            /// </summary>
            public string FibuSollNo;
            public string FibuSollDE;
            public string FibuSollFR;
            public string FibuSollIT;
            public string FibuSollEN;
            public string FibuHabenNo;
            public string FibuHabenDE;
            public string FibuHabenFR;
            public string FibuHabenIT;
            public string FibuHabenEN;
            public string KstSollNo;
            public string KstSollDE;
            public string KstSollFR;
            public string KstSollIT;
            public string KstSollEN;
            public string KstHabenNo;
            public string KstHabenDE;
            public string KstHabenFR;
            public string KstHabenIT;
            public string KstHabenEN;
            /// <summary>
            /// Keys are non-nullable ints, so a missing key cannot be represented here; they are
            /// copied to the model without change.
            /// </summary>
            public int EmplKey;
            public string EmplNo;
            public string EmplName;
            public string EmplFirstName;
            public int LohnlaufKey;
            /// <summary>
            /// The four short texts and the four Bezeichnung texts are not copied one by one.
            /// CreateExportModel hands each group of four to getText, and only the chosen string is
            /// stored.
            /// </summary>
            public string LohnlaufShortDE;
            public string LohnlaufShortFR;
            public string LohnlaufShortIT;
            public string LohnlaufShortEN;
            public string LohnlaufBezeichnungDE;
            public string LohnlaufBezeichnungFR;
            public string LohnlaufBezeichnungIT;
            public string LohnlaufBezeichnungEN;
            /// <summary>
            /// Copied to LLDate and LLAccountingDate; null stays null.
            /// </summary>
            public DateTime? LohnlaufDate;
            public DateTime? LohnlaufAccountingDate;
            public int SalCodeKey;
            public string SalCodeNo;
            public string SalCodeCaptionDE;
            public string SalCodeCaptionFR;
            public string SalCodeCaptionIT;
            public string SalCodeCaptionEN;
            public DateTime? AccDate;
            /// <summary>
            /// Copied to the model as is, without SecureTrim, unlike AccDescription next to it.
            /// </summary>
            public string AccFixed;
            public string AccDescription;
            public string View3HabenNo;
            public string View3HabenDE;
            public string View3HabenFR;
            public string View3HabenIT;
            public string View3HabenEN;
            public string View3SollNo;
            public string View3SollDE;
            public string View3SollFR;
            public string View3SollIT;
            public string View3SollEN;
            public string View3HabenValue;
            /// <summary>
            /// Plain int copied to SHFaktor; no sign or range check is applied here.
            /// </summary>
            public int ShFaktor;
            /// <summary>
            /// The four view-active flags are ints, not bools, and pass through unchanged.
            /// </summary>
            public int FibuSollView3Active;
            public int FibuSollView4Active;
            public int FibuHabenView3Active;
            public int FibuHabenView4Active;
            /// <summary>
            /// Each target has a nullable Topal id paired with a Guid string; ids are copied as is
            /// and Guid strings are trimmed.
            /// </summary>
            public int? TopalIdKstSoll;
            public string TopalGuidKstSoll;
            public int? TopalIdKstHaben;
            public string TopalGuidKstHaben;
            public int? TopalIdSicht3Haben;
            public string TopalGuidSicht3Haben;
            public int? TopalIdSicht3Soll;
            public string TopalGuidSicht3Soll;
            public int? TopalIdFibuHaben;
            public string TopalGuidFibuHaben;
            public int? TopalIdFibuSoll;
            public string TopalGuidFibuSoll;
            /// <summary>
            /// Haben and Soll each carry the same eight Mwst fields. The four strings are trimmed,
            /// while the two bools and the nullable rate and quote doubles are copied without
            /// change.
            /// </summary>
            public string MwstIsoHaben;
            public string MwstCodeHaben;
            public string MwstBeschreibungHaben;
            public string MwstKontoHaben;
            public bool MwstInklusiveHaben;
            public bool MwstVorsteuerHaben;
            public double? MwstSatzHaben;
            public double? MwstQuoteHaben;
            public string MwstIsoSoll;
            public string MwstCodeSoll;
            public string MwstBeschreibungSoll;
            public string MwstKontoSoll;
            public bool MwstInklusiveSoll;
            public bool MwstVorsteuerSoll;
            public double? MwstSatzSoll;
            public double? MwstQuoteSoll;
            /// <summary>
            /// Copied without SecureTrim; the four department texts after it are trimmed and all
            /// four languages are kept.
            /// </summary>
            public string JobDepartmentNr;
            public string JobDepartmentDE;
            public string JobDepartmentIT;
            public string JobDepartmentEN;
            public string JobDepartmentFR;
        }

        /// <summary>
        /// Builds one model per row. TLanguage is left generic so the caller decides what a
        /// language value is. getText receives that value together with the DE, FR, IT and EN texts
        /// in that order and returns the text to store. For example, a delegate that returns its
        /// third text argument would store LohnlaufShortIT in LLShort. getText is called twice per
        /// row, once for the short name and once for the description.
        /// </summary>
        private static FibuDataExportModel CreateExportModel<TLanguage>(FibuExportRow row, TLanguage language,
            Func<TLanguage, string, string, string, string, string> getText)
        {
            // The object initializer sets every model property from the row in one expression, so
            // if getText throws, no model is returned at all. A new field on FibuExportRow must be
            // mapped here as well, or it will not reach the export model.
            return new FibuDataExportModel
            {
                Amount = row.Amount,
                FibuSollNo = row.FibuSollNo.SecureTrim(),
                FibuSollDE = row.FibuSollDE.SecureTrim(),
                FibuSollFR = row.FibuSollFR.SecureTrim(),
                FibuSollIT = row.FibuSollIT.SecureTrim(),
                FibuSollEN = row.FibuSollEN.SecureTrim(),
                FibuHabenNo = row.FibuHabenNo.SecureTrim(),
                FibuHabenDE = row.FibuHabenDE.SecureTrim(),
                FibuHabenFR = row.FibuHabenFR.SecureTrim(),
                FibuHabenIT = row.FibuHabenIT.SecureTrim(),
                FibuHabenEN = row.FibuHabenEN.SecureTrim(),
                KstSollNo = row.KstSollNo.SecureTrim(),
                KstSollDE = row.KstSollDE.SecureTrim(),
                KstSollFR = row.KstSollFR.SecureTrim(),
                KstSollIT = row.KstSollIT.SecureTrim(),
                KstSollEN = row.KstSollEN.SecureTrim(),
                KstHabenNo = row.KstHabenNo.SecureTrim(),
                KstHabenDE = row.KstHabenDE.SecureTrim(),
                KstHabenFR = row.KstHabenFR.SecureTrim(),
                KstHabenIT = row.KstHabenIT.SecureTrim(),
                KstHabenEN = row.KstHabenEN.SecureTrim(),
                EmplKey = row.EmplKey,
                EmplNo = row.EmplNo.SecureTrim(),
                EmplName = row.EmplName.SecureTrim(),
                EmplFirstName = row.EmplFirstName.SecureTrim(),
                LLKey = row.LohnlaufKey,
                LLShort = getText(language, row.LohnlaufShortDE, row.LohnlaufShortFR, row.LohnlaufShortIT, row.LohnlaufShortEN),
                LLBezeichnung = getText(language, row.LohnlaufBezeichnungDE, row.LohnlaufBezeichnungFR, row.LohnlaufBezeichnungIT, row.LohnlaufBezeichnungEN),
                LLDate = row.LohnlaufDate,
                LLAccountingDate = row.LohnlaufAccountingDate,
                SalCodeKey = row.SalCodeKey,
                SalCodeNo = row.SalCodeNo.SecureTrim(),
                SalCodeCaptionDE = row.SalCodeCaptionDE.SecureTrim(),
                SalCodeCaptionFR = row.SalCodeCaptionFR.SecureTrim(),
                SalCodeCaptionIT = row.SalCodeCaptionIT.SecureTrim(),
                SalCodeCaptionEN = row.SalCodeCaptionEN.SecureTrim(),
                AccDate = row.AccDate,
                AccFixed = row.AccFixed,
                AccDescription = row.AccDescription.SecureTrim(),
                View3HabenNo = row.View3HabenNo.SecureTrim(),
                View3HabenDE = row.View3HabenDE.SecureTrim(),
                View3HabenFR = row.View3HabenFR.SecureTrim(),
                View3HabenIT = row.View3HabenIT.SecureTrim(),
                View3HabenEN = row.View3HabenEN.SecureTrim(),
                View3SollNo = row.View3SollNo.SecureTrim(),
                View3SollDE = row.View3SollDE.SecureTrim(),
                View3SollFR = row.View3SollFR.SecureTrim(),
                View3SollIT = row.View3SollIT.SecureTrim(),
                View3SollEN = row.View3SollEN.SecureTrim(),
                View3HabenValue = row.View3HabenValue.SecureTrim(),
                SHFaktor = row.ShFaktor,
                FibuSollView3Active = row.FibuSollView3Active,
                FibuSollView4Active = row.FibuSollView4Active,
                FibuHabenView3Active = row.FibuHabenView3Active,
                FibuHabenView4Active = row.FibuHabenView4Active,
                TopalID_KstSoll = row.TopalIdKstSoll,
                TopalGUID_KstSoll = row.TopalGuidKstSoll.SecureTrim(),
                TopalID_KstHaben = row.TopalIdKstHaben,
                TopalGUID_KstHaben = row.TopalGuidKstHaben.SecureTrim(),
                TopalID_Sicht3Haben = row.TopalIdSicht3Haben,
                TopalGUID_Sicht3Haben = row.TopalGuidSicht3Haben.SecureTrim(),
                TopalID_Sicht3Soll = row.TopalIdSicht3Soll,
                TopalGUID_Sicht3Soll = row.TopalGuidSicht3Soll.SecureTrim(),
                TopalID_FibuHaben = row.TopalIdFibuHaben,
                TopalGUID_FibuHaben = row.TopalGuidFibuHaben.SecureTrim(),
                TopalID_FibuSoll = row.TopalIdFibuSoll,
                TopalGUID_FibuSoll = row.TopalGuidFibuSoll.SecureTrim(),
                MwstIsoHaben = row.MwstIsoHaben.SecureTrim(),
                MwstCodeHaben = row.MwstCodeHaben.SecureTrim(),
                MwstBeschreibungHaben = row.MwstBeschreibungHaben.SecureTrim(),
                MwstKontoHaben = row.MwstKontoHaben.SecureTrim(),
                MwstInklusiveHaben = row.MwstInklusiveHaben,
                MwstVorsteuerHaben = row.MwstVorsteuerHaben,
                MwstSatzHaben = row.MwstSatzHaben,
                MwstQuoteHaben = row.MwstQuoteHaben,
                MwstIsoSoll = row.MwstIsoSoll.SecureTrim(),
                MwstCodeSoll = row.MwstCodeSoll.SecureTrim(),
                MwstBeschreibungSoll = row.MwstBeschreibungSoll.SecureTrim(),
                MwstKontoSoll = row.MwstKontoSoll.SecureTrim(),
                MwstInklusiveSoll = row.MwstInklusiveSoll,
                MwstVorsteuerSoll = row.MwstVorsteuerSoll,
                MwstSatzSoll = row.MwstSatzSoll,
                MwstQuoteSoll = row.MwstQuoteSoll,
                JobDepartmentNr = row.JobDepartmentNr,
                JobDepartmentDE = row.JobDepartmentDE.SecureTrim(),
                JobDepartmentIT = row.JobDepartmentIT.SecureTrim(),
                JobDepartmentEN = row.JobDepartmentEN.SecureTrim(),
                JobDepartmentFR = row.JobDepartmentFR.SecureTrim()
            };
        }
    }
}
