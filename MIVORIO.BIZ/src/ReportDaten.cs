/*
 * Gathers the data behind the payroll reports. A set of record classes mirrors the columns of
 * database views, and a dispatcher turns a report type plus a report parameter collection into a
 * list of rows. GetReportData picks one private method per report type. Each of these wraps the
 * parameters in a new ReportParams and resolves a data provider from the container. It then hands
 * the provider the filters through AddParameters, in most branches together with the session
 * company, and calls GetData on the object that AddParameters returned. The net and gross wage
 * type numbers are read once in the constructor and shared by the Differenzen and payslip
 * branches. SubReportAuszahlung works differently: it builds a SELECT from the property names of
 * RecordvrPAO00100, runs it on the default XPO session and copies each row back into that record
 * type.
 */
using static MIVORIO.BIZ.BizHelper;
using Commons;
using DevExpress.XtraReports.Parameters;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.AusbezahlteKiZu;
using MIVORIO.BIZ.Reports.AdressListe;
using MIVORIO.BIZ.Reports.Auszahlungsliste;
using MIVORIO.BIZ.Reports.BVGAbrechnung;
using MIVORIO.BIZ.Reports.Differenzen;
using MIVORIO.BIZ.Reports.FibuLoaFibuKst;
using MIVORIO.BIZ.Reports.FibuSaldo;
using MIVORIO.BIZ.Reports.FibuDetail;
using MIVORIO.BIZ.Reports.Jubilaeum;
using MIVORIO.BIZ.Reports.LohnBlattPers;
using MIVORIO.BIZ.Reports.Lohnarten;
using MIVORIO.BIZ.Reports.LSE;
using MIVORIO.BIZ.Reports.Parameters;
using MIVORIO.BIZ.Reports.PKAbrechnung;
using MIVORIO.BIZ.Reports.QSTAbrechnungRekap;
using MIVORIO.BIZ.Reports.StundenFerienKontrolle;
using MIVORIO.BIZ.Reports.Vorerfassung;
using MIVORIO.BIZ.Reports.VorerfassungLohnart;
using MIVORIO.BIZ.Reports.VerarbeitungsProtokoll;
using System;
using System.Collections;
using System.Linq;
using StructureMap;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Datenbeschaffung aller Reports.
    /// </summary>
    [StructureMap.AlwaysUnique]
    public class ReportDaten
    {
        /// <summary>
        /// One logger shared by all instances of this class.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Wage type number of the Swissdec net wage, set once in the constructor and never changed
        /// afterwards.
        /// </summary>
        private readonly int NETTOLOHN;

        /// <summary>
        /// Wage type number of the Swissdec gross wage, set once in the constructor and never
        /// changed afterwards.
        /// </summary>
        private readonly int BRUTTOLOHN;

        /// <summary>
        /// Resolved through the container when the instance is created, before the constructor body
        /// runs.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        /// <summary>
        /// Resolves the Swissdec net and gross wage type numbers once per instance. Differenzen
        /// uses them as its default range, and LohnBlattPers passes them on. If the lookup yields a
        /// different number, both reports change what they select.
        /// </summary>
        public ReportDaten()
        {
            // Both lookups use the same Swissdec catalogue and ask only for a different kind of
            // wage type. The fields are readonly, so this constructor is the one place that can
            // set them. An instance keeps the numbers it read here for its whole life, so a
            // changed catalogue reaches the reports only through a new ReportDaten instance. The
            // AlwaysUnique attribute on the class asks the container for such a new instance on
            // every request.
            NETTOLOHN = SwissdecDef.GetLohnart(LohnartenDef.Swissdec, SwissdecDef.LohnartTyp.NETTO);
            // BRUTTOLOHN is read only by LohnBlattPers in this class, where it is the last
            // argument, right after NETTOLOHN. Both are plain ints, so exchanging the two there
            // would compile and swap net and gross wage for the payslip provider.
            BRUTTOLOHN = SwissdecDef.GetLohnart(LohnartenDef.Swissdec, SwissdecDef.LohnartTyp.BRUTTO);
        }

        #region FamilienZulagen

        /// <summary>
        /// Holds a family allowance amount together with the AHV wage it belongs to. The key is
        /// only settable, never filled by the constructor.
        /// </summary>
        public class FakWert
        {

            /// <summary>
            /// Leaves fak, ahvlohn and key at 0, the default of double and int. An object
            /// initializer or the setters fill them afterwards.
            /// </summary>
            public FakWert()
            {
            }

            /// <summary>
            /// Leaves key at 0. Callers that need it set it afterwards.
            /// </summary>
            public FakWert(double faklohn, double ahvlohn)
            {
                // The first argument becomes fak and the second ahvlohn. Both are double, so a
                // call with swapped arguments compiles and stores each value in the other field.
                // For example, new FakWert(200, 5000) gives fak 200 and ahvlohn 5000, and new
                // FakWert(5000, 200) gives the reverse.
                this.fak = faklohn;
                this.ahvlohn = ahvlohn;
            }

            /// <summary>
            /// The properties are named in lower case. Reflection lookups such as Type.GetProperty
            /// are case-sensitive by default, so any code that finds these fields by name has to
            /// use fak, ahvlohn and key exactly as written.
            /// </summary>
            public double fak { get; set; }

            public double ahvlohn { get; set; }

            /// <summary>
            /// Both constructors leave key at 0, so a 0 here cannot show whether a caller set it. A
            /// real key of 0 and a key that was never assigned look the same.
            /// </summary>
            public int key { get; set; }

        }

        #endregion

        #region KiTaGe Zulagen

        /// <summary>
        /// Holds daily sickness benefit values for men (ktgM) and women (ktgF).
        /// </summary>
        public class KTGWert
        {
            /// <summary>
            /// Leaves ktgM and ktgF at 0, the default of double.
            /// </summary>
            public KTGWert()
            {
            }

            /// <summary>
            /// Men come first, then women: new KTGWert(1.5, 2.0) sets ktgM to 1.5 and ktgF to 2.0.
            /// Both parameters are double, so reversing them at a call site compiles without any
            /// warning and silently swaps the two values.
            /// </summary>
            public KTGWert(double m, double f)
            {
                this.ktgM = m;
                this.ktgF = f;
            }

            /// <summary>
            /// Plain auto-properties without checks. Negative or very large values are stored
            /// exactly as given, so any limit has to be enforced by the code that sets them.
            /// </summary>
            public double ktgM { get; set; }

            public double ktgF { get; set; }
        }

        #endregion

        #region QST Rückstellung

        /// <summary>
        /// Withholding-tax totals in three groups: the month, the whole year, and a correction row
        /// covering the months named by CorrectionMonth.
        /// </summary>
        public class QSTWert
        {
            /// <summary>
            /// All nine totals start at 0.0 and CorrectionMonth at DateTime.MinValue. These are
            /// also the values that auto-properties of these types hold without any assignment, so
            /// the constructor makes the start state explicit rather than changing it.
            /// </summary>
            public QSTWert()
            {
                // Every total starts at zero, so values can be added straight away without null
                // checks.
                TotalTaxableEarning = TotalTaxAtSource = TotalCommission = 0;
                // A chained assignment evaluates from the right. 0 is stored in
                // TotalYearCommission first, and that value is then assigned to
                // TotalYearTaxAtSource and TotalYearTaxableEarning. All three end as 0.0 once the
                // int literal is converted to double.
                TotalYearTaxableEarning = TotalYearTaxAtSource = TotalYearCommission = 0;
                // The correction totals form a third group that is kept apart from the month and
                // year totals. Adding an amount to one group leaves the other two untouched, so
                // code that needs an amount in several groups must add it to each group
                // separately.
                TotalCorrectionTaxableEarning = TotalCorrectionTaxAtSource = TotalCorrectionCommission = 0;
                // DateTime.MinValue marks "no correction month set". Code that reads
                // CorrectionMonth should test for it before using it as a real date.
                CorrectionMonth = DateTime.MinValue;
            }

            /// <summary>
            /// Monat
            /// TotalTaxableEarning + vrPER01100.Amount für den entsprechenden Monat.
            /// </summary>
            public double TotalTaxableEarning { get; set; }

            /// <summary>
            /// Monat
            /// TotalTaxAtSource + vrPER01100.Amount für den entsprechenden Monat.
            /// </summary>
            public double TotalTaxAtSource { get; set; }

            /// <summary>
            /// Monat
            /// TotalCommission + vrPER01100.Amount für den entsprechenden Monat.
            /// </summary>
            public double TotalCommission { get; set; }

            /// <summary>
            /// Jahressumme
            /// TotalYearTaxableEarning + vrPER01100.Amount für das gesamte Jahr.
            /// </summary>
            public double TotalYearTaxableEarning { get; set; }

            /// <summary>
            /// Jahressumme
            /// TotalYearTaxAtSource + vrPER01100.Amount für das gesamte Jahr.
            /// </summary>
            public double TotalYearTaxAtSource { get; set; }

            /// <summary>
            /// Jahressumme
            /// TotalYearCommission + vrPER01100.Amount für das gesamte Jahr.
            /// </summary>
            public double TotalYearCommission { get; set; }

            /// <summary>
            /// Korrektur Zeile
            /// TotalTaxableEarning + vrPER01100.Amount für die Monate die unter CorrectionMonth abgefüllt sind.
            /// </summary>
            public double TotalCorrectionTaxableEarning { get; set; }

            /// <summary>
            /// Korrektur Zeile
            /// TotalTaxAtSource + vrPER01100.Amount für die Monate die unter CorrectionMonth abgefüllt sind.
            /// </summary>
            public double TotalCorrectionTaxAtSource { get; set; }

            /// <summary>
            /// Korrektur Zeile
            /// TotalCommission + vrPER01100.Amount für die Monate die unter CorrectionMonth abgefüllt sind.
            /// </summary>
            public double TotalCorrectionCommission { get; set; }

            /// <summary>
            /// Monatsdaten welche bei der Korrektur Zeile aufsummiert werden.
            /// </summary>
            public DateTime CorrectionMonth { get; set; }
        }

        #endregion

        #region Record Definitions

        /// <summary>
        /// Row of the sal_vrPAR00800 view, used by the country template. The NotwendigAttribute
        /// marks tie each field to the report types that need it. Presumably this lets a query for
        /// one type select only those fields.
        /// </summary>
        public class RecordvrPAR00800
        {
            #region Felder

            /// <summary>
            /// Qualified names keep the column unambiguous when the query joins other tables with a
            /// column of the same name.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            [QualifiedNameAttribute("sal_bur.PLZOrt_ID")]
            public int BurPlzId { get; set; }

            /// <summary>
            /// BurPlzId above is read from sal_bur, while this FK_Firma is read from the view
            /// itself. The statement built for this record therefore draws on at least two tables,
            /// and the view-name qualifier picks the company column of sal_vrPAR00800 rather than
            /// one from a joined table.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            [QualifiedNameAttribute("sal_vrPAR00800.FK_Firma")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// Unit, rate and amount are stored as double, so they carry binary floating-point
            /// rounding. A sum over many rows can differ from the exact decimal sum in the last
            /// digits; 0.1 + 0.2, for instance, yields 0.30000000000000004 in double arithmetic.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public double SalaryStatementUnit { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public double SalaryStatementRate { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public double SalaryStatementAmount { get; set; }

            /// <summary>
            /// The invoice date is a non-nullable DateTime. A record whose date is never written
            /// keeps DateTime.MinValue, so filters and layouts have to treat that value as "no
            /// date" rather than as a real invoice date.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public DateTime SalaryStatementInvoiceDate { get; set; }

            /// <summary>
            /// SalaryStatementLocked is text, unlike the int flags such as ParRunIsLocked further
            /// down, so any test on it compares strings. It carries no tag for the country
            /// template, and neither does the system date after it.
            /// </summary>
            public string SalaryStatementLocked { get; set; }

            public DateTime SalaryStatementSystemDate { get; set; }

            /// <summary>
            /// SalCodeKey is the numeric key and SalCodeNo the wage type number as text. Ordering
            /// or comparing by SalCodeNo is therefore a string comparison, in which "900" comes
            /// after "1000" because the character '9' is greater than '1'.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeKey { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeNo { get; set; }

            /// <summary>
            /// The caption comes in four parallel columns, L1 to L4, and all four are tagged for
            /// the country template. The same four-column pattern repeats below for the statement
            /// unit, rate and amount texts, and for title and salutation.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeCaptionL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeCaptionL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeCaptionL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeCaptionL4 { get; set; }

            /// <summary>
            /// SalCodeSalStatSum is the only column of this wage type block without a tag for the
            /// country template.
            /// </summary>
            public int SalCodeSalStatSum { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatUnitL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatUnitL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatUnitL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatUnitL4 { get; set; }

            /// <summary>
            /// Each of the unit, rate and amount text groups is followed by an int Empty, a double
            /// Factor and an int Comma, all tagged. This gives three groups of the same shape: four
            /// texts, then Empty, Factor and Comma.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeSalStatUnitEmpty { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public double SalCodeSalStatUnitFactor { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeSalStatUnitComma { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatRateL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatRateL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatRateL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatRateL4 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeSalStatRateEmpty { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public double SalCodeSalStatRateFactor { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeSalStatRateComma { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatAmountL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatAmountL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatAmountL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalCodeSalStatAmountL4 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeSalStatAmountEmpty { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public double SalCodeSalStatAmountFactor { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeSalStatAmountComma { get; set; }

            /// <summary>
            /// Of the payroll run columns, only ParRunKey and ParRunChargeDate are tagged for the
            /// country template. The creation, run, correction, sign and accounting dates, the user
            /// names and the run flags stay untagged.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            /// <summary>
            /// PersonMutationDefaultDate sits among the run columns and, like most of them, is a
            /// non-nullable DateTime without a tag.
            /// </summary>
            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            /// <summary>
            /// ParRunIsActiv, ParRunIsLocked and ParRunDiffCode are ints rather than bools. Any
            /// test on them compares numbers, and the type allows values other than 0 and 1.
            /// </summary>
            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// EmplKey is the numeric employee key and EmplNo the employee number as text. Both are
            /// tagged for the country template, as are the names, birth date, national ID and
            /// address fields below.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int EmplKey { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplNo { get; set; }

            public int EmplTitleKey { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplTitleL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplTitleL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplTitleL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplSalutationL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplSalutationL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplSalutationL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplSalutationL4 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplName { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplFirstName { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplShortName { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public DateTime EmplBirthdate { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplNationalID { get; set; }

            /// <summary>
            /// The language key is tagged, but the four language texts after it are not, so this
            /// record marks only the key for the country template.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int EmplLanguageKey { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            /// <summary>
            /// EmplRegisteredAt and EmplModifiedAt are nullable here, while the same properties in
            /// the other record classes are plain DateTime. A missing value therefore reads as null
            /// in this record and as DateTime.MinValue in the others.
            /// </summary>
            public DateTime? EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime? EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplAddress { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            /// <summary>
            /// The postal code is text, so leading zeros and codes that contain letters are kept
            /// exactly as stored.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplZIP { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string EmplCountry { get; set; }

            /// <summary>
            /// SalCodeInvisible stands apart from the wage type block above and is tagged here. The
            /// other record classes that declare it leave it untagged.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalCodeInvisible { get; set; }

            /// <summary>
            /// Nullable, so a missing entry date stays null instead of becoming DateTime.MinValue.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public DateTime? EmplEntranceDate { get; set; }

            /// <summary>
            /// Landesvorlage Austritt benötigt das Datum aus sal_xxmitarbeiterstelle.
            /// Alle anderen Reports holen das Datum bei der Aktuellen Stelle aus sal_mitarbeiter.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            [QualifiedNameAndAliasAttribute("sal_xxmitarbeiterstelle.Stelle_Austritt", "EmplLeaveDate")]
            public DateTime? EmplLeaveDate { get; set; }

            /// <summary>
            /// Each memo text has an int companion whose name ends in Fix. This record holds the
            /// Job, Empl and Client pairs, while RecordvrcPAR00300 holds seven such pairs.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalaryStatementMemoJobFix { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalaryStatementMemoEmplFix { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalaryStatementMemoClientFix { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalaryStatementMemoClient { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalaryStatementMemoEmpl { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string SalaryStatementMemoJob { get; set; }

            /// <summary>
            /// SalaryStatementKey is tagged for the country template here, whereas
            /// RecordvrcPAR00300 declares it without any tag.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int SalaryStatementKey { get; set; }

            /// <summary>
            /// Zusatzzeile, entspricht dem Feld Memo aus STAMM Stelle.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string Zusatzzeile { get; set; }

            #endregion
            #region Kunden Absenderdaten

            /// <summary>
            /// The four Client fields form the sender block found in every record class in this
            /// file. Here all four are tagged for the country template.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string ClientCity { get; set; }

            #endregion
        }

        /// <summary>
        /// Row of sal_vrPAR00200, which holds two runs side by side (_A and _B) for the wage
        /// difference report. JobAmount_Diff carries the difference between the two amounts.
        /// </summary>
        public class RecordvrPAR00200
        {
            #region Felder
            /// <summary>
            /// This FK_Firma has a qualified name but no tag, unlike the company column of the
            /// other tagged records such as RecordvrPAR00800 and RecordvrPAR00700.
            /// </summary>
            [QualifiedNameAttribute("sal_vrPAR00200.FK_Firma")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// Each run value comes as an _A and a _B column, one per compared run. The keys and
            /// dates of both runs are tagged for the difference report; the text IDs ParRunID_A and
            /// ParRunID_B are not.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public int ParRunKey_A { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public int ParRunKey_B { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public DateTime ParRunDate_A { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public DateTime ParRunDate_B { get; set; }
            public string ParRunID_A { get; set; }
            public string ParRunID_B { get; set; }
            /// <summary>
            /// The three amounts are double, so JobAmount_Diff can hold a tiny non-zero remainder
            /// where the decimal difference would be 0. A test for "no difference" that compares
            /// against exactly 0 can miss such rows.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public double JobAmount_A { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public double JobAmount_B { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public double JobAmount_Diff { get; set; }
            /// <summary>
            /// EmplKey is tagged for the difference report without a view-name qualifier, unlike
            /// EmplNo and the two names below.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public int EmplKey { get; set; }
            /// <summary>
            /// EmplNo, EmplName and EmplFirstName are the only employee columns here with a
            /// view-name qualifier. The untagged employee columns further down have neither a
            /// qualifier nor a tag.
            /// </summary>
            [QualifiedNameAttribute("sal_vrPAR00200.EmplNo")]
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string EmplNo { get; set; }
            /// <summary>
            /// From EmplNo2 on, the employee columns are untagged, except the two names and the
            /// birth date.
            /// </summary>
            public string EmplNo2 { get; set; }
            public string EmplNo3 { get; set; }
            public int EmplTitleKey { get; set; }
            public string EmplTitleShort { get; set; }
            public string EmplTitleL1 { get; set; }
            public string EmplTitleL2 { get; set; }
            public string EmplTitleL3 { get; set; }
            public string EmplTitleL4 { get; set; }
            public int EmplSalutationKey { get; set; }
            public string EmplSalutationShort { get; set; }
            public string EmplSalutationL1 { get; set; }
            public string EmplSalutationL2 { get; set; }
            public string EmplSalutationL3 { get; set; }
            public string EmplSalutationL4 { get; set; }
            [QualifiedNameAttribute("sal_vrPAR00200.EmplName")]
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string EmplName { get; set; }
            [QualifiedNameAttribute("sal_vrPAR00200.EmplFirstName")]
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string EmplFirstName { get; set; }
            public string EmplShortName { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public DateTime EmplBirthdate { get; set; }
            public string EmplNationalID { get; set; }
            /// <summary>
            /// Entry, leave, registration and modification dates are non-nullable DateTime in this
            /// record. A missing value reads as DateTime.MinValue, not as null as it does in
            /// RecordvrPAR00800.
            /// </summary>
            public DateTime EmplEntranceDate { get; set; }
            public DateTime EmplLeaveDate { get; set; }
            public int EmplLanguageKey { get; set; }
            public string EmplLanguageShort { get; set; }
            public string EmplLanguageL1 { get; set; }
            public string EmplLanguageL2 { get; set; }
            public string EmplLanguageL3 { get; set; }
            public string EmplLanguageL4 { get; set; }
            public DateTime EmplRegisteredAt { get; set; }
            public string EmplRegisteredFrom { get; set; }
            public DateTime EmplModifiedAt { get; set; }
            public string EmplModifiedFrom { get; set; }
            public string EmplMemo { get; set; }
            public string EmplEMail { get; set; }
            public string EmplMobilePhoneNo { get; set; }
            public int EmplNativeLanguageKey { get; set; }
            public string EmplNativeLanguageShort { get; set; }
            public string EmplNativeLanguageL1 { get; set; }
            public string EmplNativeLanguageL2 { get; set; }
            public string EmplNativeLanguageL3 { get; set; }
            public string EmplNativeLanguageL4 { get; set; }
            public string EmplInfoField1 { get; set; }
            public string EmplInfoField2 { get; set; }
            public string EmplInfoField3 { get; set; }
            public string EmplInfoField4 { get; set; }
            public string EmplInfoField5 { get; set; }
            public string EmplInfoField6 { get; set; }
            public string EmplAddress { get; set; }
            public string EmplAddressLine2 { get; set; }
            public string EmplPhone1 { get; set; }
            public string EmplPhone2 { get; set; }
            public int EmplCityKey { get; set; }
            public string EmplZIP { get; set; }
            public string EmplCity { get; set; }
            public string EmplState { get; set; }
            public string EmplCountry { get; set; }
            public DateTime EmplTechnicalEntrance { get; set; }
            /// <summary>
            /// None of the Job columns is tagged for the difference report. Apart from the Job
            /// amounts above, this record's tags cover only employee, run, wage type and sender
            /// fields.
            /// </summary>
            public int JobKey { get; set; }
            public string JobShort { get; set; }
            public string JobL1 { get; set; }
            public string JobL2 { get; set; }
            public string JobL3 { get; set; }
            public string JobL4 { get; set; }
            public int JobIsDefault { get; set; }
            public int JobActive { get; set; }
            public int JobPositionKey { get; set; }
            public string JobPositionShort { get; set; }
            public string JobPositionL1 { get; set; }
            public string JobPositionL2 { get; set; }
            public string JobPositionL3 { get; set; }
            public string JobPositionL4 { get; set; }
            public int JobHeadPositionKey { get; set; }
            public string JobHeadPositionShort { get; set; }
            public string JobHeadPositionL1 { get; set; }
            public string JobHeadPositionL2 { get; set; }
            public string JobHeadPositionL3 { get; set; }
            public string JobHeadPositionL4 { get; set; }
            public int JobDepartmentKey { get; set; }
            public string JobDepartmentNr { get; set; }
            public string JobDepartmentL1 { get; set; }
            public string JobDepartmentL2 { get; set; }
            public string JobDepartmentL3 { get; set; }
            public string JobDepartmentL4 { get; set; }
            public int JobWorkCityKey { get; set; }
            public string JobWorkZip { get; set; }
            public string JobWorkCity { get; set; }
            public string JobWorkState { get; set; }
            public string JobWorkZipCountry { get; set; }
            public string JobWorkAddress { get; set; }
            public string JobWorkAddition { get; set; }
            public DateTime JobEntranceDate { get; set; }
            public DateTime JobLeaveDate { get; set; }
            /// <summary>
            /// JobWorkload, JobNetAmount and the two year salaries are double. The Job flags such
            /// as JobIsDefault, JobActive and JobMajorJob are ints.
            /// </summary>
            public double JobWorkload { get; set; }
            public string JobInfoField1 { get; set; }
            public string JobInfoField2 { get; set; }
            public string JobInfoField3 { get; set; }
            public string JobInfoField4 { get; set; }
            public string JobInfoField5 { get; set; }
            public string JobInfoField6 { get; set; }
            public string JobInfoField7 { get; set; }
            public string JobInfoField8 { get; set; }
            public string JobInfoField9 { get; set; }
            public string JobInfoField10 { get; set; }
            public DateTime JobRegisteredAt { get; set; }
            public string JobRegisteredFrom { get; set; }
            /// <summary>
            /// Paid child allowances. Months and year use the same defaults as BVG. Unlike QSTPers,
            /// the canton is passed on unchanged, so null, empty or "Alle…" reach the provider as
            /// they are.
            /// </summary>
            public DateTime JobModifiedAt { get; set; }
            public string JobModifiedFrom { get; set; }
            public int JobNetCalculation { get; set; }
            public int JobNetKey { get; set; }
            public double JobNetAmount { get; set; }
            public int JobClassificationKey { get; set; }
            public string JobClassificationShortName { get; set; }
            public string JobClassificationL1 { get; set; }
            public string JobClassificationL2 { get; set; }
            public string JobClassificationL3 { get; set; }
            public string JobClassificationL4 { get; set; }
            public double JobClassificationYearSalary { get; set; }
            public int JobMajorJob { get; set; }
            public int JobSort { get; set; }
            public double JobYearSalary { get; set; }

            /// <summary>
            /// SalCodeKey, SalCodeNo and SalCodeCaptionL1 are tagged, but not the captions L2 to
            /// L4. The country template record, by contrast, tags all four caption columns.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public int SalCodeKey { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string SalCodeNo { get; set; }
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string SalCodeCaptionL1 { get; set; }
            public string SalCodeCaptionL2 { get; set; }
            public string SalCodeCaptionL3 { get; set; }
            public string SalCodeCaptionL4 { get; set; }
            /// <summary>
            /// The remaining wage type columns, from SalCodeInvisible to the amount comma, are
            /// untagged. They follow the same Empty, Factor and Comma layout as in
            /// RecordvrPAR00800.
            /// </summary>
            public int SalCodeInvisible { get; set; }
            public int SalCodeSalStatSum { get; set; }
            public string SalCodeSalStatUnitL1 { get; set; }
            public string SalCodeSalStatUnitL2 { get; set; }
            public string SalCodeSalStatUnitL3 { get; set; }
            public string SalCodeSalStatUnitL4 { get; set; }
            public int SalCodeSalStatUnitEmpty { get; set; }
            public double SalCodeSalStatUnitFactor { get; set; }
            public int SalCodeSalStatUnitComma { get; set; }
            public string SalCodeSalStatRateL1 { get; set; }
            public string SalCodeSalStatRateL2 { get; set; }
            public string SalCodeSalStatRateL3 { get; set; }
            public string SalCodeSalStatRateL4 { get; set; }
            public int SalCodeSalStatRateEmpty { get; set; }
            public double SalCodeSalStatRateFactor { get; set; }
            public int SalCodeSalStatRateComma { get; set; }
            public string SalCodeSalStatAmountL1 { get; set; }
            public string SalCodeSalStatAmountL2 { get; set; }
            public string SalCodeSalStatAmountL3 { get; set; }
            public string SalCodeSalStatAmountL4 { get; set; }
            public int SalCodeSalStatAmountEmpty { get; set; }
            public double SalCodeSalStatAmountFactor { get; set; }
            public int SalCodeSalStatAmountComma { get; set; }
            #endregion

            #region Kunden Absenderdaten

            /// <summary>
            /// All four sender fields are tagged for the difference report.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohndifferenzen))]
            public string ClientCity { get; set; }

            #endregion
        }

        /// <summary>
        /// Row of sal_vrcPAR00300, shared by the monthly evaluations, the base wage journal and the
        /// payslip. Each field lists the report types that need it.
        /// </summary>
        public class RecordvrcPAR00300
        {
            #region Felder

            /// <summary>
            /// FK_Firma uses AliasAttribute with the view name and "AS" instead of a qualified
            /// name, and it is tagged for all four report types that use this record.
            /// NotwendigAttribute can be repeated on one member like this only because its
            /// AttributeUsage allows multiple use; C# rejects a repeated attribute otherwise.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [AliasAttribute("sal_vrcPAR00300.FK_Firma", "AS")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// SalaryStatementKey, unit, rate, locked flag and system date carry no tag for any of
            /// the four report types.
            /// </summary>
            public int SalaryStatementKey { get; set; }

            public double SalaryStatementUnit { get; set; }

            public double SalaryStatementRate { get; set; }

            /// <summary>
            /// The amount is tagged for all four report types, as are SalCodeKey, SalCodeNo,
            /// EmplNo, the two names and the sender fields. These are the columns that every report
            /// type of this record has marked.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public double SalaryStatementAmount { get; set; }

            /// <summary>
            /// The invoice date is tagged only for the two monthly evaluations, not for the payslip
            /// or the base wage journal.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public DateTime SalaryStatementInvoiceDate { get; set; }

            public string SalaryStatementLocked { get; set; }

            public DateTime SalaryStatementSystemDate { get; set; }

            /// <summary>
            /// The wage type key and number are tagged for all four report types, so the payslip
            /// and the base wage journal can identify a wage type even though they get no caption.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public int SalCodeKey { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string SalCodeNo { get; set; }

            /// <summary>
            /// The four caption columns are tagged only for the two monthly evaluations. The
            /// payslip and the base wage journal get SalCodeNo but no caption text.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string SalCodeCaptionL1 { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string SalCodeCaptionL2 { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string SalCodeCaptionL3 { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string SalCodeCaptionL4 { get; set; }

            /// <summary>
            /// From SalCodeInvisible to SalCodeSalStatAmountComma, the wage type columns are
            /// untagged in this record.
            /// </summary>
            public int SalCodeInvisible { get; set; }

            public int SalCodeSalStatSum { get; set; }

            public string SalCodeSalStatUnitL1 { get; set; }

            public string SalCodeSalStatUnitL2 { get; set; }

            public string SalCodeSalStatUnitL3 { get; set; }

            public string SalCodeSalStatUnitL4 { get; set; }

            public int SalCodeSalStatUnitEmpty { get; set; }

            public double SalCodeSalStatUnitFactor { get; set; }

            public int SalCodeSalStatUnitComma { get; set; }

            public string SalCodeSalStatRateL1 { get; set; }

            public string SalCodeSalStatRateL2 { get; set; }

            public string SalCodeSalStatRateL3 { get; set; }

            public string SalCodeSalStatRateL4 { get; set; }

            public int SalCodeSalStatRateEmpty { get; set; }

            public double SalCodeSalStatRateFactor { get; set; }

            public int SalCodeSalStatRateComma { get; set; }

            public string SalCodeSalStatAmountL1 { get; set; }

            public string SalCodeSalStatAmountL2 { get; set; }

            public string SalCodeSalStatAmountL3 { get; set; }

            public string SalCodeSalStatAmountL4 { get; set; }

            public int SalCodeSalStatAmountEmpty { get; set; }

            public double SalCodeSalStatAmountFactor { get; set; }

            public int SalCodeSalStatAmountComma { get; set; }

            /// <summary>
            /// EmplKey is tagged for the payslip and both monthly evaluations but not for the base
            /// wage journal, which does get EmplNo.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public int EmplKey { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string EmplName { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            /// <summary>
            /// Birth date and national ID are tagged for the payslip, the first monthly evaluation
            /// and the base wage journal, but not for the second monthly evaluation.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            public DateTime EmplBirthdate { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            public string EmplNationalID { get; set; }

            /// <summary>
            /// Entry and leave dates are tagged only for the first monthly evaluation. They are
            /// non-nullable, so a missing leave date reads as DateTime.MinValue.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            public DateTime EmplEntranceDate { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            public DateTime EmplLeaveDate { get; set; }

            /// <summary>
            /// The language, registration and contact columns of the employee are untagged here.
            /// </summary>
            public int EmplLanguageKey { get; set; }

            public string EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplMemo { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            /// <summary>
            /// None of the Job columns in this record is tagged for any of the four report types.
            /// </summary>
            public int JobKey { get; set; }

            public string JobShort { get; set; }

            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }

            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            public string JobHeadPositionL1 { get; set; }

            public string JobHeadPositionL2 { get; set; }

            public string JobHeadPositionL3 { get; set; }

            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            public string JobDepartmentL1 { get; set; }

            public string JobDepartmentL2 { get; set; }

            public string JobDepartmentL3 { get; set; }

            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public string JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }

            public string JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            /// <summary>
            /// ParRunKey is untagged here. ParRunDate below is tagged for three report types; the
            /// second monthly evaluation is the one left out.
            /// </summary>
            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// The ParPeriode columns are all untagged. This record lacks ParPeriodeIsIndividual
            /// and ParPeriodeIsAfterTermination, which RecordvrPAR00100 has.
            /// </summary>
            public int ParPeriodeKey { get; set; }

            public string ParPeriodeShortName { get; set; }

            public string ParPeriodeDesc { get; set; }

            public DateTime ParPeriodeBegin { get; set; }

            public DateTime ParPeriodeEnd { get; set; }

            public string ParPeriodeCalculatePerson { get; set; }

            public DateTime ParPeriodeCalculateDate { get; set; }

            public string ParPeriodeEditPerson { get; set; }

            public DateTime ParPeriodeChangeDate { get; set; }

            public int ParPeriodeDiffCodeValue { get; set; }

            public int ParPeriodeFilterKey { get; set; }

            public string ParPeriodeFilterName { get; set; }

            public string ParPeriodeControlFilter { get; set; }

            /// <summary>
            /// Seven memo texts follow, each with an int Fix companion: client, employee, job,
            /// department, position, head position and work city.
            /// </summary>
            public string SalaryStatementMemoClient { get; set; }

            public int SalaryStatementMemoClientFix { get; set; }

            public string SalaryStatementMemoEmpl { get; set; }

            public int SalaryStatementMemoEmplFix { get; set; }

            public string SalaryStatementMemoJob { get; set; }

            public int SalaryStatementMemoJobFix { get; set; }

            public string SalaryStatementMemoDep { get; set; }

            public int SalaryStatementMemoDepFix { get; set; }

            public string SalaryStatementMemoPosition { get; set; }

            public int SalaryStatementMemoPositionFix { get; set; }

            public string SalaryStatementMemoHeadPos { get; set; }

            public int SalaryStatementMemoHeadPosFix { get; set; }

            public string SalaryStatementMemoWorkCity { get; set; }

            public int SalaryStatementMemoWorkCityFix { get; set; }

            /// <summary>
            /// SalCodeDefaultCaption L1 to L4 sit beside the SalCodeCaption columns above; only the
            /// SalCodeCaption columns are tagged.
            /// </summary>
            public string SalCodeDefaultCaptionL1 { get; set; }

            public string SalCodeDefaultCaptionL2 { get; set; }

            public string SalCodeDefaultCaptionL3 { get; set; }

            public string SalCodeDefaultCaptionL4 { get; set; }

            /// <summary>
            /// SalCodeFactor is an int, whereas the unit, rate and amount factors above are double.
            /// </summary>
            public int SalCodeFactor { get; set; }

            /// <summary>
            /// bezeichnung0 is spelled in lower case and tagged only for the two monthly
            /// evaluations. Reflection lookups by name are case-sensitive by default, so it must be
            /// referenced with exactly this spelling.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            public string bezeichnung0 { get; set; }

            #endregion

            #region Kunden Absenderdaten

            /// <summary>
            /// The sender fields are tagged for all four report types.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatI))]
            [NotwendigAttribute((ReportDataType.PE03_Grundlohnjournal))]
            [NotwendigAttribute((ReportDataType.PE03_AuswertungMonatII))]
            public string ClientCity { get; set; }

            #endregion
        }

        /// <summary>
        /// Row of the sal_vrPAO00100 payout view, read by SubReportAuszahlung. Its property names
        /// become the select list there, so every property must exist as a column of that view.
        /// </summary>
        public class RecordvrPAO00100
        {
            #region Felder

            /// <summary>
            /// This qualified name is in lower case (fk_firma), unlike the other views. Whether
            /// that matters depends on the database collation.
            /// </summary>
            [QualifiedNameAttribute("sal_vrPAO00100.fk_firma")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// PayrollRunKey and ParRunKey further down are separate properties.
            /// SubReportAuszahlung filters on the view's ParRunKey column, not on PayrollRunKey.
            /// </summary>
            public int PayrollRunKey { get; set; }

            /// <summary>
            /// PayoffEmplKey is the column that SubReportAuszahlung joins to
            /// sal_mitarbeiter.key_mitarbeiter. When pkey is not -1, it is also the column compared
            /// with pkey.
            /// </summary>
            public int PayoffEmplKey { get; set; }

            /// <summary>
            /// Priority, type, DTA flag and DTA credit report flag are ints; nothing in this record
            /// limits their ranges.
            /// </summary>
            public int PayOffPriority { get; set; }

            public int PayOffType { get; set; }

            public int PayOffDta { get; set; }

            public int PayOffDtaCreditReport { get; set; }

            /// <summary>
            /// Account number, clearing number, bank name, city and ZIP are text, so leading zeros
            /// in account or clearing numbers are kept.
            /// </summary>
            public string PayOffAccountNo { get; set; }

            public string PayOffClearingNo { get; set; }

            public string PayOffBankname { get; set; }

            public string PayOffBankCity { get; set; }

            public string PayOffBankZip { get; set; }

            /// <summary>
            /// PayOffAmount and PayOffFixAmount are double. In the placeholder row that
            /// SubReportAuszahlung adds to an empty result, both are 0.
            /// </summary>
            public double PayOffAmount { get; set; }

            public int PayOffSort { get; set; }

            public double PayOffFixAmount { get; set; }

            /// <summary>
            /// The validity dates are non-nullable. In the placeholder row they are
            /// DateTime.MinValue, which a layout shows as a real date unless it tests for that
            /// value.
            /// </summary>
            public DateTime PayOffValidFrom { get; set; }

            public DateTime PayOffValidTo { get; set; }

            /// <summary>
            /// The ClientPayoff columns describe the company's paying account in the same way the
            /// PayOff columns above describe the employee's, plus four currency texts and a short
            /// currency code.
            /// </summary>
            public int ClientPayoffType { get; set; }

            public string ClientPayoffAccountNo { get; set; }

            public string ClientPayoffClearingNo { get; set; }

            public string ClientPayoffBankname { get; set; }

            public string ClientPayoffCurrencyL1 { get; set; }

            public string ClientPayoffCurrencyL2 { get; set; }

            public string ClientPayoffCurrencyL3 { get; set; }

            public string ClientPayoffCurrencyL4 { get; set; }

            public string ClientPayoffShortCurrency { get; set; }

            /// <summary>
            /// Here the sender block sits inside the field region, between the company account and
            /// the beneficiary columns, rather than in its own region at the end.
            /// </summary>
            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }

            /// <summary>
            /// PayoffBeneficiary is an int. It is followed by the beneficiary's salutation texts,
            /// name, first name, addition, address, DTA text, ZIP and city.
            /// </summary>
            public int PayoffBeneficiary { get; set; }

            public string PayoffBeneficiarySalutationL1 { get; set; }

            public string PayoffBeneficiarySalutationL2 { get; set; }

            public string PayoffBeneficiarySalutationL3 { get; set; }

            public string PayoffBeneficiarySalutationL4 { get; set; }

            public string PayoffBeneficiaryName { get; set; }

            public string PayoffBeneficiaryFirstName { get; set; }

            public string PayoffBeneficiaryAddition { get; set; }

            public string PayoffBeneficiaryAddress { get; set; }

            public string PayoffBeneficiaryDtaText { get; set; }

            public string PayoffBeneficiaryZip { get; set; }

            public string PayoffBeneficiaryCity { get; set; }

            /// <summary>
            /// The run columns repeat the layout of the other records and include the ParRunAffix
            /// and ParYearAffix columns, which are ints.
            /// </summary>
            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunAffixUserName { get; set; }

            public int ParRunAffixDate { get; set; }

            public int ParYearAffixUserName { get; set; }

            public int ParYearAffixDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// PayoffPayed is an int flag, and PayoffDate is a non-nullable DateTime, so an unpaid
            /// row with no date reads as DateTime.MinValue.
            /// </summary>
            public int PayoffPayed { get; set; }

            public DateTime PayoffDate { get; set; }

            /// <summary>
            /// The PayoffEmpl columns carry the employee's name, address, ZIP, city, country and
            /// number within the payout row itself.
            /// </summary>
            public string PayoffEmplName { get; set; }

            public string PayoffEmplFirstName { get; set; }

            public string PayoffAddress { get; set; }

            public string PayoffEmplZip { get; set; }

            public string PayoffEmplCity { get; set; }

            public string PayoffEmplCountry { get; set; }

            public string PayoffEmplNo { get; set; }

            public int ClientPayoffPriority { get; set; }

            public string ClientPayoffBankZip { get; set; }

            public string ClientPayoffBankCity { get; set; }

            /// <summary>
            /// ClientPayoffPaymentNo is an int, and the valuta and sign dates are non-nullable
            /// DateTime.
            /// </summary>
            public int ClientPayoffPaymentNo { get; set; }

            public DateTime ClientPayoffValutaDate { get; set; }

            public DateTime ClientPayoffSignDate { get; set; }

            /// <summary>
            /// PayOffPayRollState and PayOffPayRollFixed are ints. The bank address of the employee
            /// account and of the company account follow as text.
            /// </summary>
            public int PayOffPayRollState { get; set; }

            public int PayOffPayRollFixed { get; set; }

            public string PayoffBankAddress { get; set; }

            public string ClientPayoffBankAddress { get; set; }

            public int FK_Sprache { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrPER01000 withholding-tax view, with employee, sender and employer
        /// contact fields.
        /// </summary>
        public class RecordvrPER01000
        {
            #region Felder

            /// <summary>
            /// The withholding-tax columns open the record: tariff, the place of taxation split
            /// into key, ZIP, city, state and country, and the number of children as an int.
            /// </summary>
            public string QstTarif { get; set; }

            public int QstCityKey { get; set; }

            public string QstZip { get; set; }

            public string QstCity { get; set; }

            public string QstState { get; set; }

            public string QstCountry { get; set; }

            public int QstChildren { get; set; }

            /// <summary>
            /// Each row holds one wage type key with its double amount and the run it belongs to,
            /// given by run key and run date.
            /// </summary>
            public int SalCodeKey { get; set; }

            public double Amount { get; set; }

            public DateTime ParRunDate { get; set; }

            public int ParRunKey { get; set; }

            /// <summary>
            /// FK_Firma is aliased with the view name and "AS", as in RecordvrcPAR00300, rather
            /// than given a qualified name.
            /// </summary>
            [AliasAttribute("sal_vrPER01000.FK_Firma", "AS")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// FK_Konfession is an int key; this record holds no text for it.
            /// </summary>
            public int FK_Konfession { get; set; }

            public int EmplKey { get; set; }

            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            public string EmplName { get; set; }

            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            public DateTime EmplBirthdate { get; set; }

            public string EmplNationalID { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            public int EmplLanguageKey { get; set; }

            public string EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            /// <summary>
            /// EmplTechnicalEntrance is a separate non-nullable date beside EmplEntranceDate.
            /// </summary>
            public DateTime EmplTechnicalEntrance { get; set; }

            /// <summary>
            /// QstStatePoliceNo is text.
            /// </summary>
            public string QstStatePoliceNo { get; set; }

            #endregion

            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }

            #endregion

            #region Neue Reports

            /// <summary>
            /// UID and HRNR are text, followed by name and phone fields of two contacts and two
            /// general phone numbers, all with lower-case names. Reflection lookups by name must
            /// match that spelling.
            /// </summary>
            public string UID { get; set; }

            public string HRNR { get; set; }

            public string lohnverantname { get; set; }

            public string lohnverantvorname { get; set; }

            public string lohnveranttelefon { get; set; }

            public string telefon1 { get; set; }

            public string telefon2 { get; set; }

            public string finanzverantname { get; set; }

            public string finanzverantvorname { get; set; }

            public string finanzveranttelefon { get; set; }

            /// <summary>
            /// The alias pairs the view column Sonderfall with this differently named int property.
            /// </summary>
            [AliasAttribute("sal_vrPER01000.Sonderfall", "AS")]
            public int QstCodeHistSonderfall { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrcJOB00200 employment view. JobKey is needed by many report types, so
        /// removing it affects all of them.
        /// </summary>
        public class RecordvrcJOB00200
        {
            #region Mitarbeiter Felder
            /// <summary>
            /// EmplKey is tagged only for the employment report, while EmplNo, EmplName and
            /// EmplFirstName are tagged for both the employment report and the address list.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public int EmplKey { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string EmplName { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            /// <summary>
            /// The birth date is tagged for the address list only.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Adressliste))]
            public DateTime EmplBirthdate { get; set; }

            public string EmplNationalID { get; set; }

            /// <summary>
            /// Entry and leave dates are tagged for the employment report. They are non-nullable,
            /// so a missing leave date is DateTime.MinValue.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public DateTime EmplEntranceDate { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public DateTime EmplLeaveDate { get; set; }

            /// <summary>
            /// EmplLanguageKey is the only employee column here that is tagged for the country
            /// template.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public int EmplLanguageKey { get; set; }

            public string EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string EmplZIP { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            #endregion
            #region Job Felder

            /// <summary>
            /// RecordGenerelleLohndaten derives from this class and inherits JobKey as declared
            /// here. The gender report that the derived class tags elsewhere is not among these
            /// nine tags.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            [NotwendigAttribute((ReportDataType.Adressliste))]
            [NotwendigAttribute((ReportDataType.PE03_Lohnblatt_Indi))]
            [NotwendigAttribute((ReportDataType.MelritiaLBA))]
            [NotwendigAttribute((ReportDataType.Vp_Pk))]
            [NotwendigAttribute((ReportDataType.LG_AG_ORgKG_MO_ER))]
            [NotwendigAttribute((ReportDataType.MD_QuellenSteuer))]
            [NotwendigAttribute((ReportDataType.LG_AG_LOhnbaenderuUFALGRUECKERSTATTUNG))]
            [NotwendigAttribute((ReportDataType.LG_AG_Lohnjournal))]
            public int JobKey { get; set; }

            public string JobShort { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            /// <summary>
            /// The position and head position texts are tagged for the address list; their keys and
            /// short names are not.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobPositionL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobPositionL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobPositionL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobHeadPositionL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobHeadPositionL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobHeadPositionL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            /// <summary>
            /// The department texts are tagged for both the address list and the country template,
            /// unlike the department key and number.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Adressliste))]
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string JobDepartmentL1 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string JobDepartmentL2 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string JobDepartmentL3 { get; set; }

            [NotwendigAttribute((ReportDataType.Adressliste))]
            [NotwendigAttribute((ReportDataType.Landesvorlage))]
            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            /// <summary>
            /// JobWorkload is a double, tagged for the employment report together with JobL1.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public string JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }

            public string JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            #endregion
            #region Kunden Absenderdaten

            /// <summary>
            /// RecordGenerelleLohndaten redeclares these four fields. Through a RecordvrcJOB00200
            /// reference, these base properties are read and written; through the derived type, the
            /// redeclared ones are. The two auto-properties keep separate values, so a value set
            /// through one reference is not visible through the other.
            /// </summary>
            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.PE03_Arbeitsverhaeltnis))]
            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrPAR00700 pre-entry view. Several fields that are strings in the other
        /// record classes are ints here, for example EmplNationalID and EmplLanguageShort. Values
        /// must match these types when copied.
        /// </summary>
        public class RecordvrPAR00700
        {
            #region Felder
            /// <summary>
            /// Company, pre-entry key, wage type, unit, rate, the two null flags and the processing
            /// and forwarding dates are tagged for the pre-entry list.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            [QualifiedNameAttribute("sal_vrPAR00700.FK_Firma")]
            public int FK_Firma { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public int BeforeCollectionKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public int BeforeCollectionPayCodeKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string BeforeCollectionPayCodeNo { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string BeforeCollectionPayCodeCaption { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public double BeforeCollectionUnit { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public double BeforeCollectionRate { get; set; }

            /// <summary>
            /// BeforeCollectionValidFrom is an int while BeforeCollectionValidTo is a DateTime. The
            /// two bounds are not of the same type and cannot be compared directly.
            /// </summary>
            public int BeforeCollectionValidFrom { get; set; }

            public DateTime BeforeCollectionValidTo { get; set; }

            /// <summary>
            /// UnitCorrect, RateCorrect and Process are text, and none of them is tagged.
            /// </summary>
            public string BeforeCollectionUnitCorrect { get; set; }

            public string BeforeCollectionRateCorrect { get; set; }

            public string BeforeCollectionProcess { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public DateTime BeforeCollectionProcessedAt { get; set; }

            /// <summary>
            /// Unit and rate are non-nullable doubles, so in them an empty entry and a real 0 look
            /// the same. The int fields UnitNull and RateNull are tagged alongside them.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public int BeforeCollectionUnitNull { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public int BeforeCollectionRateNull { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public DateTime BeforeCollectionForwardTo { get; set; }

            /// <summary>
            /// EmplKey is untagged in this record, while EmplNo, the names and the birth date are
            /// tagged.
            /// </summary>
            public int EmplKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string EmplName { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public DateTime EmplBirthdate { get; set; }

            public int EmplNationalID { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            public int EmplLanguageKey { get; set; }

            public int EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            /// <summary>
            /// EmplRegisteredFrom and EmplModifiedFrom are ints here as well, like
            /// JobRegisteredFrom and JobClassificationShortName further down, while JobModifiedFrom
            /// remains a string.
            /// </summary>
            public int EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public int EmplModifiedFrom { get; set; }

            public string EmplMemo { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            public int JobKey { get; set; }

            public string JobShort { get; set; }

            /// <summary>
            /// Of the Job columns, only JobL1 and JobSort are tagged for the pre-entry list.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }

            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            public string JobHeadPositionL1 { get; set; }

            public string JobHeadPositionL2 { get; set; }

            public string JobHeadPositionL3 { get; set; }

            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            public string JobDepartmentL1 { get; set; }

            public string JobDepartmentL2 { get; set; }

            public string JobDepartmentL3 { get; set; }

            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public int JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }

            public int JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            /// <summary>
            /// ParRunKey and ParRunDate are the tagged run columns in this record.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunAffixUserName { get; set; }

            public int ParRunAffixDate { get; set; }

            public int ParYearAffixUserName { get; set; }

            public int ParYearAffixDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// The sender fields are tagged for the pre-entry list.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste))]
            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Pre-entry row extended with bookkeeping and cost centre data (FinBC*) for the
        /// cost-centre variant of the pre-entry list.
        /// </summary>
        public class RecordvrPAR01000
        {
            #region Felder
            /// <summary>
            /// Up to the run columns, this record follows the layout of RecordvrPAR00700, including
            /// its int-typed fields. Its tags point at the cost-centre variant of the list instead
            /// of the plain one.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            [QualifiedNameAttribute("sal_vrPAR01000.FK_Firma")]
            public int FK_Firma { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public int BeforeCollectionKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public int BeforeCollectionPayCodeKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string BeforeCollectionPayCodeNo { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string BeforeCollectionPayCodeCaption { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public double BeforeCollectionUnit { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public double BeforeCollectionRate { get; set; }

            public int BeforeCollectionValidFrom { get; set; }

            public DateTime BeforeCollectionValidTo { get; set; }

            public string BeforeCollectionUnitCorrect { get; set; }

            public string BeforeCollectionRateCorrect { get; set; }

            public string BeforeCollectionProcess { get; set; }

            /// <summary>
            /// The processing date is untagged here, while RecordvrPAR00700 tags it.
            /// </summary>
            public DateTime BeforeCollectionProcessedAt { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public int BeforeCollectionUnitNull { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public int BeforeCollectionRateNull { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public DateTime BeforeCollectionForwardTo { get; set; }

            public int EmplKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string EmplName { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public DateTime EmplBirthdate { get; set; }

            public int EmplNationalID { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            public int EmplLanguageKey { get; set; }

            public int EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public int EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public int EmplModifiedFrom { get; set; }

            public string EmplMemo { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            public int JobKey { get; set; }

            public string JobShort { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }
            
            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            public string JobHeadPositionL1 { get; set; }

            public string JobHeadPositionL2 { get; set; }

            public string JobHeadPositionL3 { get; set; }
        
            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            public string JobDepartmentL1 { get; set; }

            public string JobDepartmentL2 { get; set; }

            public string JobDepartmentL3 { get; set; }

            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public int JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }
      
            public int JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            /// <summary>
            /// ParRunKey is untagged here, unlike in RecordvrPAR00700; ParRunDate is tagged in
            /// both.
            /// </summary>
            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunAffixUserName { get; set; }

            public int ParRunAffixDate { get; set; }

            public int ParYearAffixUserName { get; set; }

            public int ParYearAffixDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// The FinBC block starts here. Its key, common flag, unit and rate are untagged; the
            /// distribution type and the amount are tagged.
            /// </summary>
            public int FinBCKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public int FinBCDistributeType { get; set; }

            public int FinBCCommon { get; set; }

            public double FinBCUnit { get; set; }

            public double FinBCRate { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public double FinBCAmount { get; set; }

            /// <summary>
            /// The debit and credit accounts each have a key, a number and four texts; only the
            /// numbers are tagged.
            /// </summary>
            public int FinBCFinDebitKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCFinDebitNo { get; set; }

            public string FinBCFinDebitL1 { get; set; }

            public string FinBCFinDebitL2 { get; set; }

            public string FinBCFinDebitL3 { get; set; }

            public string FinBCFinDebitL4 { get; set; }

            public int FinBCFinCreditKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCFinCreditNo { get; set; }

            public string FinBCFinCreditL1 { get; set; }

            public string FinBCFinCreditL2 { get; set; }

            public string FinBCFinCreditL3 { get; set; }

            public string FinBCFinCreditL4 { get; set; }

            /// <summary>
            /// For the cost centre, both the number and the first text are tagged.
            /// </summary>
            public int FinBCCostCentreKey { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCCostCentreNo { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCCostCentreL1 { get; set; }

            public string FinBCCostCentreL2 { get; set; }

            public string FinBCCostCentreL3 { get; set; }

            public string FinBCCostCentreL4 { get; set; }

            /// <summary>
            /// For Aspect3 and Aspect4, the number and all four texts are tagged, but not the key.
            /// </summary>
            public int FinBCAspect3Key { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect3No { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect3L1 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect3L2 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect3L3 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect3L4 { get; set; }

            public int FinBCAspect4Key { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect4No { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect4L1 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect4L2 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect4L3 { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string FinBCAspect4L4 { get; set; }

            /// <summary>
            /// Kstnr and Bezeichnung are read from sal_kostenstellen, so the statement for this
            /// record has to include that table. The alias on Bezeichnung pairs the column
            /// bezeichnung0 with a property of another name.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            [AliasAttribute("sal_kostenstellen.kstnr", "AS")]
            public string Kstnr { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            [AliasAttribute("sal_kostenstellen.bezeichnung0", "AS")]
            public string Bezeichnung { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrPAR00100 processing-log view. Its company field is also marked for the
        /// cost-centre pre-entry list.
        /// </summary>
        public class RecordvrPAR00100
        {
            #region Felder

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            [NotwendigAttribute((ReportDataType.Vorerfassungsliste_KST))]
            [QualifiedNameAttribute("sal_vrPAR00100.FK_Firma")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// The error key, type, four description texts and additional text are tagged for the
            /// processing log. Time, user, the manual flag and the individual text are not.
            /// </summary>
            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public int ParRunErrorKey { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public int ParRunErrorType { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ParRunErrorDescriptionL1 { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ParRunErrorDescriptionL2 { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ParRunErrorDescriptionL3 { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ParRunErrorDescriptionL4 { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ParRunErrorAdditionText { get; set; }

            public DateTime ParRunErrorTime { get; set; }

            public string ParRunErrorUser { get; set; }

            /// <summary>
            /// ParRunErrorManually is an int flag, while ParRunErrorIndividually is text.
            /// </summary>
            public int ParRunErrorManually { get; set; }

            public string ParRunErrorIndividually { get; set; }

            public int EmplKey { get; set; }

            /// <summary>
            /// EmplNo and the two names are the only tagged employee columns; EmplKey above is
            /// untagged.
            /// </summary>
            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string EmplName { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            public DateTime EmplBirthdate { get; set; }

            public string EmplNationalID { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            public int EmplLanguageKey { get; set; }

            public string EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplMemo { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            public int JobKey { get; set; }

            public string JobShort { get; set; }

            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }

            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            public string JobHeadPositionL1 { get; set; }

            public string JobHeadPositionL2 { get; set; }

            public string JobHeadPositionL3 { get; set; }

            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            public string JobDepartmentL1 { get; set; }

            public string JobDepartmentL2 { get; set; }

            public string JobDepartmentL3 { get; set; }

            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public string JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }

            public string JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            public int ParRunKey { get; set; }

            /// <summary>
            /// ParRunCreateUserName and ParRunDate are the tagged run columns for the processing
            /// log.
            /// </summary>
            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunAffixUserName { get; set; }

            public int ParRunAffixDate { get; set; }

            public int ParYearAffixUserName { get; set; }

            public int ParYearAffixDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            public int ParPeriodeKey { get; set; }

            public string ParPeriodeShortName { get; set; }

            public string ParPeriodeDesc { get; set; }

            public DateTime ParPeriodeBegin { get; set; }

            public DateTime ParPeriodeEnd { get; set; }

            public string ParPeriodeCalculatePerson { get; set; }

            public DateTime ParPeriodeCalculateDate { get; set; }

            public string ParPeriodeEditPerson { get; set; }

            public DateTime ParPeriodeChangeDate { get; set; }

            public int ParPeriodeDiffCodeValue { get; set; }

            /// <summary>
            /// ParPeriodeIsIndividual and ParPeriodeIsAfterTermination are ints. They appear in
            /// this record but not in RecordvrcPAR00300.
            /// </summary>
            public int ParPeriodeIsIndividual { get; set; }

            public int ParPeriodeIsAfterTermination { get; set; }

            public int ParPeriodeFilterKey { get; set; }

            public string ParPeriodeFilterName { get; set; }

            public string ParPeriodeControlFilter { get; set; }

            /// <summary>
            /// The sender fields are tagged for the processing log.
            /// </summary>
            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ClientCaption { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.VerarbeitungsProtokoll))]
            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Bookkeeping detail row with debit/credit accounts, cost centres and the two additional
        /// views (View3/View4).
        /// </summary>
        public class RecordvrACC00200
        {
            #region Felder

            /// <summary>
            /// No property of this class carries a NotwendigAttribute; FK_Firma is the only one
            /// with a qualified name.
            /// </summary>
            [QualifiedNameAttribute("sal_vrACC00200.FK_Firma")]
            public int FK_Firma { get; set; }

            /// <summary>
            /// Each row names a debit (Soll) and a credit (Haben) account, each with its own cost
            /// centre, and carries one double amount for the pair.
            /// </summary>
            public int FibuSollKey { get; set; }

            public int FibuHabenKey { get; set; }

            public double Amount { get; set; }

            public int KstSollKey { get; set; }

            public int KstHabenKey { get; set; }

            public string FibuSollNo { get; set; }

            public string FibuSollL1 { get; set; }

            public string FibuSollL2 { get; set; }

            public string FibuSollL3 { get; set; }

            public string FibuSollL4 { get; set; }

            public string FibuHabenNo { get; set; }

            public string FibuHabenL1 { get; set; }

            public string FibuHabenL2 { get; set; }

            public string FibuHabenL3 { get; set; }

            public string FibuHabenL4 { get; set; }

            /// <summary>
            /// The cost-centre texts follow the same number-and-four-texts layout as the accounts.
            /// </summary>
            public string KstSollNo { get; set; }

            public string KstSollL1 { get; set; }

            public string KstSollL2 { get; set; }

            public string KstSollL3 { get; set; }

            public string KstSollL4 { get; set; }

            public string KstHabenNo { get; set; }

            public string KstHabenL1 { get; set; }

            public string KstHabenL2 { get; set; }

            public string KstHabenL3 { get; set; }

            public string KstHabenL4 { get; set; }

            public int EmplKey { get; set; }

            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            public string EmplName { get; set; }

            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            public DateTime EmplBirthdate { get; set; }

            public string EmplNationalID { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            public int EmplLanguageKey { get; set; }

            public string EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplMemo { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            public int JobKey { get; set; }

            public string JobShort { get; set; }

            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }

            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            public string JobHeadPositionL1 { get; set; }

            public string JobHeadPositionL2 { get; set; }

            public string JobHeadPositionL3 { get; set; }

            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            public string JobDepartmentL1 { get; set; }

            public string JobDepartmentL2 { get; set; }

            public string JobDepartmentL3 { get; set; }

            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public string JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }

            public string JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunAffixUserName { get; set; }

            public int ParRunAffixDate { get; set; }

            public int ParYearAffixUserName { get; set; }

            public int ParYearAffixDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// In this record, the statement sum, unit and rate of the wage type are ints named
            /// SalCodeSalaryStatement. RecordvrcSAL00400 holds unit and rate under the same names
            /// as text.
            /// </summary>
            public int SalCodeKey { get; set; }

            public string SalCodeNo { get; set; }

            public string SalCodeCaptionL1 { get; set; }

            public string SalCodeCaptionL2 { get; set; }

            public string SalCodeCaptionL3 { get; set; }

            public string SalCodeCaptionL4 { get; set; }

            public int SalCodeSalaryStatementSum { get; set; }

            public int SalCodeSalaryStatementUnit { get; set; }

            public int SalCodeSalaryStatementRate { get; set; }

            public int SalCodeInvisible { get; set; }

            /// <summary>
            /// AccDate is non-nullable, AccFixed and AccExported are text, and AccErrorCode is an
            /// int.
            /// </summary>
            public DateTime AccDate { get; set; }

            public string AccFixed { get; set; }

            public string AccExported { get; set; }

            public int AccErrorCode { get; set; }

            public string AccDescription { get; set; }

            /// <summary>
            /// View3 and View4 each have a debit and a credit side, with a key, a number and four
            /// texts per side.
            /// </summary>
            public int View3HabenKey { get; set; }

            public string View3HabenNo { get; set; }

            public string View3HabenL1 { get; set; }

            public string View3HabenL2 { get; set; }

            public string View3HabenL3 { get; set; }

            public string View3HabenL4 { get; set; }

            public int View3SollKey { get; set; }

            public string View3SollNo { get; set; }

            public string View3SollL1 { get; set; }

            public string View3SollL2 { get; set; }

            public string View3SollL3 { get; set; }
            
            public string View3SollL4 { get; set; }

            public int View4HabenKey { get; set; }

            public string View4HabenNo { get; set; }

            public string View4HabenL1 { get; set; }

            public string View4HabenL2 { get; set; }

            public string View4HabenL3 { get; set; }

            public string View4HabenL4 { get; set; }

            public int View4SollKey { get; set; }

            public string View4SollNo { get; set; }

            public string View4SollL1 { get; set; }

            public string View4SollL2 { get; set; }

            public string View4SollL3 { get; set; }

            public string View4SollL4 { get; set; }

            /// <summary>
            /// The four View value columns are text, not numbers.
            /// </summary>
            public string View3SollValue { get; set; }

            public string View3HabenValue { get; set; }

            public string View4SollValue { get; set; }

            public string View4HabenValue { get; set; }

            /// <summary>
            /// SHFaktor is an int. It is followed by four int Active flags, one for each
            /// combination of debit or credit with View3 or View4.
            /// </summary>
            public int SHFaktor { get; set; }

            public int FibuSollView3Active { get; set; }

            public int FibuSollView4Active { get; set; }

            public int FibuHabenView3Active { get; set; }

            public int FibuHabenView4Active { get; set; }

            #endregion
            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }

            #endregion
        }

        /// <summary>
        /// Bookkeeping row that has a single account and cost centre per row instead of separate
        /// debit and credit columns.
        /// </summary>
        public class RecordvrACC01500
        {
            #region Felder

            /// <summary>
            /// Unlike RecordvrACC00200, each row carries a single account, a single cost centre and
            /// single View3 and View4 entries instead of debit and credit pairs.
            /// </summary>
            [QualifiedNameAttribute("sal_vrACC01500.FK_Firma")]
            public int FK_Firma { get; set; }

            public int FibuKey { get; set; }

            public double Amount { get; set; }

            public int KstKey { get; set; }

            public string FibuNo { get; set; }

            public string FibuL1 { get; set; }

            public string FibuL2 { get; set; }

            public string FibuL3 { get; set; }

            public string FibuL4 { get; set; }

            public string KstNo { get; set; }

            public string KstL1 { get; set; }

            public string KstL2 { get; set; }

            public string KstL3 { get; set; }

            public string KstL4 { get; set; }

            public int EmplKey { get; set; }

            public string EmplNo { get; set; }

            public string EmplNo2 { get; set; }

            public string EmplNo3 { get; set; }

            public int EmplTitleKey { get; set; }

            public string EmplTitleShort { get; set; }

            public string EmplTitleL1 { get; set; }

            public string EmplTitleL2 { get; set; }

            public string EmplTitleL3 { get; set; }

            public string EmplTitleL4 { get; set; }

            public int EmplSalutationKey { get; set; }

            public string EmplSalutationShort { get; set; }

            public string EmplSalutationL1 { get; set; }

            public string EmplSalutationL2 { get; set; }

            public string EmplSalutationL3 { get; set; }

            public string EmplSalutationL4 { get; set; }

            public string EmplName { get; set; }

            public string EmplFirstName { get; set; }

            public string EmplShortName { get; set; }

            public DateTime EmplBirthdate { get; set; }

            public string EmplNationalID { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            public int EmplLanguageKey { get; set; }

            public string EmplLanguageShort { get; set; }

            public string EmplLanguageL1 { get; set; }

            public string EmplLanguageL2 { get; set; }

            public string EmplLanguageL3 { get; set; }

            public string EmplLanguageL4 { get; set; }

            public DateTime EmplRegisteredAt { get; set; }

            public string EmplRegisteredFrom { get; set; }

            public DateTime EmplModifiedAt { get; set; }

            public string EmplModifiedFrom { get; set; }

            public string EmplMemo { get; set; }

            public string EmplEMail { get; set; }

            public string EmplMobilePhoneNo { get; set; }

            public int EmplNativeLanguageKey { get; set; }

            public string EmplNativeLanguageShort { get; set; }

            public string EmplNativeLanguageL1 { get; set; }

            public string EmplNativeLanguageL2 { get; set; }

            public string EmplNativeLanguageL3 { get; set; }

            public string EmplNativeLanguageL4 { get; set; }

            public string EmplInfoField1 { get; set; }

            public string EmplInfoField2 { get; set; }

            public string EmplInfoField3 { get; set; }

            public string EmplInfoField4 { get; set; }

            public string EmplInfoField5 { get; set; }

            public string EmplInfoField6 { get; set; }

            public string EmplAddress { get; set; }

            public string EmplAddressLine2 { get; set; }

            public string EmplPhone1 { get; set; }

            public string EmplPhone2 { get; set; }

            public int EmplCityKey { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplState { get; set; }

            public string EmplCountry { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            public int JobKey { get; set; }

            public string JobShort { get; set; }

            public string JobL1 { get; set; }

            public string JobL2 { get; set; }

            public string JobL3 { get; set; }

            public string JobL4 { get; set; }

            public int JobIsDefault { get; set; }

            public int JobActive { get; set; }

            public int JobPositionKey { get; set; }

            public string JobPositionShort { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }

            public string JobPositionL4 { get; set; }

            public int JobHeadPositionKey { get; set; }

            public string JobHeadPositionShort { get; set; }

            public string JobHeadPositionL1 { get; set; }

            public string JobHeadPositionL2 { get; set; }

            public string JobHeadPositionL3 { get; set; }

            public string JobHeadPositionL4 { get; set; }

            public int JobDepartmentKey { get; set; }

            public string JobDepartmentNr { get; set; }

            public string JobDepartmentL1 { get; set; }

            public string JobDepartmentL2 { get; set; }

            public string JobDepartmentL3 { get; set; }

            public string JobDepartmentL4 { get; set; }

            public int JobWorkCityKey { get; set; }

            public string JobWorkZip { get; set; }

            public string JobWorkCity { get; set; }

            public string JobWorkState { get; set; }

            public string JobWorkZipCountry { get; set; }

            public string JobWorkAddress { get; set; }

            public string JobWorkAddition { get; set; }

            public DateTime JobEntranceDate { get; set; }

            public DateTime JobLeaveDate { get; set; }

            public double JobWorkload { get; set; }

            public string JobInfoField1 { get; set; }

            public string JobInfoField2 { get; set; }

            public string JobInfoField3 { get; set; }

            public string JobInfoField4 { get; set; }

            public string JobInfoField5 { get; set; }

            public string JobInfoField6 { get; set; }

            public string JobInfoField7 { get; set; }

            public string JobInfoField8 { get; set; }

            public string JobInfoField9 { get; set; }

            public string JobInfoField10 { get; set; }

            public DateTime JobRegisteredAt { get; set; }

            public string JobRegisteredFrom { get; set; }

            public DateTime JobModifiedAt { get; set; }

            public string JobModifiedFrom { get; set; }

            public int JobNetCalculation { get; set; }

            public int JobNetKey { get; set; }

            public double JobNetAmount { get; set; }

            public int JobClassificationKey { get; set; }

            public string JobClassificationShortName { get; set; }

            public string JobClassificationL1 { get; set; }

            public string JobClassificationL2 { get; set; }

            public string JobClassificationL3 { get; set; }

            public string JobClassificationL4 { get; set; }

            public double JobClassificationYearSalary { get; set; }

            public int JobMajorJob { get; set; }

            public int JobSort { get; set; }

            public double JobYearSalary { get; set; }

            public int ParRunKey { get; set; }

            public string ParRunCreateUserName { get; set; }

            public DateTime ParRunCreateDate { get; set; }

            public DateTime ParRunDate { get; set; }

            public DateTime ParRunCorrDate { get; set; }

            public DateTime ParRunSignDate { get; set; }

            public DateTime ParRunChargeDate { get; set; }

            public DateTime ParRunAccountingDate { get; set; }

            public DateTime PersonMutationDefaultDate { get; set; }

            public string ParRunUserName { get; set; }

            public DateTime ParRunSystemDate { get; set; }

            public int ParRunAffixUserName { get; set; }

            public int ParRunAffixDate { get; set; }

            public int ParYearAffixUserName { get; set; }

            public int ParYearAffixDate { get; set; }

            public int ParRunIsActiv { get; set; }

            public int ParRunIsLocked { get; set; }

            public int ParRunDiffCode { get; set; }

            /// <summary>
            /// The wage type columns use the same int-typed SalCodeSalaryStatement fields as
            /// RecordvrACC00200.
            /// </summary>
            public int SalCodeKey { get; set; }

            public string SalCodeNo { get; set; }

            public string SalCodeCaptionL1 { get; set; }

            public string SalCodeCaptionL2 { get; set; }

            public string SalCodeCaptionL3 { get; set; }

            public string SalCodeCaptionL4 { get; set; }

            public int SalCodeSalaryStatementSum { get; set; }

            public int SalCodeSalaryStatementUnit { get; set; }

            public int SalCodeSalaryStatementRate { get; set; }

            public int SalCodeInvisible { get; set; }

            public DateTime AccDate { get; set; }

            public string AccFixed { get; set; }

            public string AccExported { get; set; }

            public int AccErrorCode { get; set; }

            public string AccDescription { get; set; }

            public int View3Key { get; set; }

            public string View3No { get; set; }

            public string View3L1 { get; set; }

            public string View3L2 { get; set; }

            public string View3L3 { get; set; }

            public string View3L4 { get; set; }

            public int View4Key { get; set; }

            public string View4No { get; set; }

            public string View4L1 { get; set; }

            public string View4L2 { get; set; }

            public string View4L3 { get; set; }
            
            public string View4L4 { get; set; }

            public string View3Value { get; set; }

            public string View4Value { get; set; }

            /// <summary>
            /// SHFaktor is an int and SHTyp a string. This record has two View Active flags, one
            /// per view, instead of four.
            /// </summary>
            public int SHFaktor { get; set; }

            public int FibuView3Active { get; set; }

            public int FibuView4Active { get; set; }

            public string SHTyp { get; set; }

            #endregion
            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Bookkeeping row with separate positive and negative year amounts, the totals of both,
        /// and the booked amount.
        /// </summary>
        public class RecordvrACC00300
        {
            #region Felder

            /// <summary>
            /// No property in this record is tagged; FK_Firma is qualified with the view name.
            /// </summary>
            [QualifiedNameAttribute("sal_vrACC00300.FK_Firma")]
            public int FK_Firma { get; set; }

            public int ParRunKey { get; set; }

            public int ParPeriodeKey { get; set; }

            public int JobKey { get; set; }

            public int EmplKey { get; set; }

            public int SalCodeKey { get; set; }

            public int KstSollKey { get; set; }

            public int KstHabenKey { get; set; }

            public int FibuSollKey { get; set; }

            public int FibuHabenKey { get; set; }

            /// <summary>
            /// The year amount is split into a positive and a negative double. AmountAcc is a
            /// third, separate amount.
            /// </summary>
            public double AmountYearPositiv { get; set; }

            public double AmountYearNegativ { get; set; }

            public double AmountAcc { get; set; }

            public string EmplName { get; set; }

            public string EmplFirstName { get; set; }

            public string EmplNo { get; set; }

            /// <summary>
            /// JobSortKey is the name used here where the other records have JobSort.
            /// </summary>
            public int JobSortKey { get; set; }

            /// <summary>
            /// The EmplMasterKst columns hold a cost-centre number and four texts attached to the
            /// employee.
            /// </summary>
            public string EmplMasterKstNo { get; set; }

            public string EmplMasterKstL1 { get; set; }

            public string EmplMasterKstL2 { get; set; }

            public string EmplMasterKstL3 { get; set; }

            public string EmplMasterKstL4 { get; set; }

            /// <summary>
            /// The wage type texts are named SalCodeL1 to SalCodeL4 here, not SalCodeCaptionL1 to
            /// L4 as in the other records.
            /// </summary>
            public string SalCodeL1 { get; set; }

            public string SalCodeL2 { get; set; }

            public string SalCodeL3 { get; set; }

            public string SalCodeL4 { get; set; }

            public string FibuSollNo { get; set; }

            public string FibuSollL1 { get; set; }

            public string FibuSollL2 { get; set; }

            public string FibuSollL3 { get; set; }

            public string FibuSollL4 { get; set; }

            public string FibuHabenNo { get; set; }

            public string FibuHabenL1 { get; set; }

            public string FibuHabenL2 { get; set; }

            public string FibuHabenL3 { get; set; }

            public string FibuHabenL4 { get; set; }

            public string KstSollNo { get; set; }

            public string KstSollL1 { get; set; }

            public string KstSollL2 { get; set; }

            public string KstSollL3 { get; set; }

            public string KstSollL4 { get; set; }

            public string JobPositionL1 { get; set; }

            public string JobPositionL2 { get; set; }

            public string JobPositionL3 { get; set; }

            public string JobPositionL4 { get; set; }

            /// <summary>
            /// FibuSollKstActive and FibuHabenKstActive are int flags placed between the debit and
            /// credit cost-centre texts.
            /// </summary>
            public int FibuSollKstActive { get; set; }

            public int FibuHabenKstActive { get; set; }

            public string KstHabenNo { get; set; }

            public string KstHabenL1 { get; set; }

            public string KstHabenL2 { get; set; }

            public string KstHabenL3 { get; set; }

            public string KstHabenL4 { get; set; }

            /// <summary>
            /// SalCodeDeparture, SalCodeAccounted, the two default accounts, the split type and the
            /// constant cost centre are ints.
            /// </summary>
            public int SalCodeDeparture { get; set; }

            public int SalCodeAccounted { get; set; }

            public int SalCodeDefaultSoll { get; set; }

            public int SalCodeDefaultHaben { get; set; }

            public int SalCodeSplitType { get; set; }

            public int SalCodeConstCostCenter { get; set; }

            /// <summary>
            /// AmountYearTotalPositiv and AmountYearTotalNegativ are doubles separate from
            /// AmountYearPositiv and AmountYearNegativ at the top of the record.
            /// </summary>
            public double AmountYearTotalPositiv { get; set; }

            public double AmountYearTotalNegativ { get; set; }

            public DateTime AccDate { get; set; }

            public string AccFixed { get; set; }

            public string AccExported { get; set; }

            public int AccErrorCode { get; set; }

            public string AccDescription { get; set; }

            public int View3HabenKey { get; set; }

            public string View3HabenNo { get; set; }

            public string View3HabenL1 { get; set; }

            public string View3HabenL2 { get; set; }

            public string View3HabenL3 { get; set; }

            public string View3HabenL4 { get; set; }

            public int View3SollKey { get; set; }

            public string View3SollNo { get; set; }

            public string View3SollL1 { get; set; }

            public string View3SollL2 { get; set; }

            public string View3SollL3 { get; set; }

            public string View3SollL4 { get; set; }

            public int View4HabenKey { get; set; }

            public string View4HabenNo { get; set; }

            public string View4HabenL1 { get; set; }

            public string View4HabenL2 { get; set; }

            public string View4HabenL3 { get; set; }

            public string View4HabenL4 { get; set; }

            public int View4SollKey { get; set; }

            public string View4SollNo { get; set; }

            public string View4SollL1 { get; set; }

            public string View4SollL2 { get; set; }

            public string View4SollL3 { get; set; }

            public string View4SollL4 { get; set; }

            public string View3SollValue { get; set; }

            public string View3HabenValue { get; set; }

            public string View4SollValue { get; set; }

            public string View4HabenValue { get; set; }

            /// <summary>
            /// SHFaktor and the four View Active flags follow the layout of RecordvrACC00200.
            /// </summary>
            public int SHFaktor { get; set; }

            public int FibuSollView3Active { get; set; }

            public int FibuSollView4Active { get; set; }

            public int FibuHabenView3Active { get; set; }

            public int FibuHabenView4Active { get; set; }

            #endregion
            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }

            #endregion
        }

        //Zusätzliche Felder für SQL Requests
        public class RecordGenerelleLohndaten : RecordvrcJOB00200
        {
            /// <summary>
            /// Extends the employment row with fields for the general wage data report. The social
            /// number is read from the column Militaereinteilung.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Geschlecht))]
            [AliasAttribute("sal_mitarbeiter.Militaereinteilung", "AS")]
            public string SocialNr { get; set; }
            /// <summary>
            /// Qstcode is read from sal_mitarbeiter through the alias. The statement for this
            /// record therefore has to include that table, as it must for the other sal_mitarbeiter
            /// aliases here.
            /// </summary>
            [AliasAttribute("sal_mitarbeiter.qstcode", "AS")]
            public string Qstcode { get; set; }
            /// <summary>
            /// Ausweis_Von and Ausweis_Bis are non-nullable, so a missing value reads as
            /// DateTime.MinValue.
            /// </summary>
            [AliasAttribute("sal_mitarbeiter.Ausweis_von", "AS")]
            public DateTime Ausweis_Von { get; set; }
            [AliasAttribute("sal_mitarbeiter.Ausweis_bis", "AS")]
            public DateTime Ausweis_Bis { get; set; }
            /// <summary>
            /// FK_Zivilstand is nullable, so a missing marital status stays null instead of
            /// becoming 0.
            /// </summary>
            [AliasAttribute("sal_mitarbeiter.FK_Zivilstand", "AS")]
            public int? FK_Zivilstand { get; set; }
            /// <summary>
            /// Zivilstand is not read from the query (Ignore) and not copied (DontCopy). It has to
            /// be filled in after loading, presumably from FK_Zivilstand.
            /// </summary>
            [DontCopy]
            [Ignore]
            public string Zivilstand { get; set; }
            /// <summary>
            /// Heimatort comes from sal_heimatort, a further table that the statement for this
            /// record has to include.
            /// </summary>
            [AliasAttribute("sal_heimatort.ort", "AS")]
            public string Heimatort { get; set; }
            /// <summary>
            /// These columns are selected as the constant 0, so every row starts with zero. Real
            /// values must be set after loading.
            /// </summary>
            [AliasAttribute("0", "AS")]
            public double AHVLohn { get; set; }
            /// <summary>
            /// Like AHVLohn, the two child allowances, wage class, ERFA value and employment level
            /// are selected as the numeric constant 0. Summing them before they are filled yields
            /// 0.
            /// </summary>
            [AliasAttribute("0", "AS")]
            public double KiZKantonal { get; set; }
            [AliasAttribute("0", "AS")]
            public double KizBetrieblich { get; set; }
            [AliasAttribute("0", "AS")]
            public double Lohnklasse { get; set; }
            [AliasAttribute("0", "AS")]
            public double ERFA { get; set; }
            [AliasAttribute("0", "AS")]
            public double BeschGrad { get; set; }
            /// <summary>
            /// IBAN is selected as the string '0', not as an empty value, until it is set after
            /// loading.
            /// </summary>
            [AliasAttribute("'0'", "AS")]
            public string IBAN { get; set; }

            #region Kunden Absenderdaten

            /// <summary>
            /// These redeclare the sender fields of the base class to tag them for the gender
            /// report. They hide the inherited properties of the same name.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Geschlecht))]
            public string ClientCaption { get; set; }

            /// <summary>
            /// Through a RecordvrcJOB00200 reference, ClientStreet and the other redeclared fields
            /// resolve to the base properties; through this type they resolve to these. The two
            /// sets of auto-properties keep separate values.
            /// </summary>
            [NotwendigAttribute((ReportDataType.Geschlecht))]
            public string ClientStreet { get; set; }

            [NotwendigAttribute((ReportDataType.Geschlecht))]
            public string ClientZip { get; set; }

            [NotwendigAttribute((ReportDataType.Geschlecht))]
            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrPER01200 view with AHV number, amount and child allowance state per
        /// employee and run.
        /// </summary>
        public class RecordvrPER01200
        {
            #region Felder

            /// <summary>
            /// The company column is qualified with the view name; no property in this class is
            /// tagged.
            /// </summary>
            [QualifiedNameAttribute("sal_vrPER01200.FK_Firma")]
            public int FK_Firma { get; set; }

            public int EmplKey { get; set; }

            public string EmplNo { get; set; }

            public string EmplName { get; set; }

            public string EmplFirstName { get; set; }

            /// <summary>
            /// AHVNr is qualified with the view name, while SozVersNr below is aliased from
            /// Militaereinteilung.
            /// </summary>
            [QualifiedNameAttribute("sal_vrPER01200.AHVNr")]
            public string AHVNr { get; set; }

            /// <summary>
            /// Alias without a table prefix. If a joined table also has a column named
            /// Militaereinteilung, the name becomes ambiguous.
            /// </summary>
            [AliasAttribute("Militaereinteilung", "AS")]
            public string SozVersNr { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            public DateTime EmplLeaveDate { get; set; }

            /// <summary>
            /// Amount is a double, and the child allowance state after it is text.
            /// </summary>
            public double Amount { get; set; }

            public string EmplChildBonusState { get; set; }

            /// <summary>
            /// The run key and run date close the data fields.
            /// </summary>
            public int ParRunKey { get; set; }

            public DateTime ParRunDate { get; set; }

            #endregion

            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrcSAL00400 wage type master view, used for the wage type list.
        /// </summary>
        public class RecordvrcSAL00400
        {
            #region Mitarbeiter Felder

            /// <summary>
            /// This record has no run, date or employee column, so its rows depend only on company
            /// and wage type. The Lohnarten branch accordingly passes no run.
            /// </summary>
            [QualifiedNameAttribute("sal_vrcSAL00400.FK_Firma")]
            public int FK_Firma { get; set; }

            public int SalCodeKey { get; set; }

            public string SalCodeNo { get; set; }

            public string SalCodeCaptionL1 { get; set; }

            public string SalCodeCaptionL2 { get; set; }

            public string SalCodeCaptionL3 { get; set; }

            public string SalCodeCaptionL4 { get; set; }

            /// <summary>
            /// The status and the Requiring flags for AHV, ALV, SUVA, tax, KTG, KK, BVG and PK are
            /// ints.
            /// </summary>
            public int SalCodeStatus { get; set; }

            public int SalCodeRequiringAHV { get; set; }

            public int SalCodeRequiringALV { get; set; }

            public int SalCodeRequiringSUVA { get; set; }

            public int SalCodeRequiringTax { get; set; }

            public int SalCodeRequiringKTG { get; set; }

            public int SalCodeRequiringKK { get; set; }

            public int SalCodeRequiringBVG { get; set; }

            public int SalCodeRequiringPK { get; set; }

            /// <summary>
            /// The three wage bases are ints.
            /// </summary>
            public int SalCodeSalBase1 { get; set; }

            public int SalCodeSalBase2 { get; set; }

            public int SalCodeSalBase3 { get; set; }

            /// <summary>
            /// SalCodeRounding is an int, while the rounding value is a double.
            /// </summary>
            public int SalCodeRounding { get; set; }

            public int SalCodeMultipleInput { get; set; }

            public double SalCodeRoundingValue { get; set; }

            public int SalCodeAmount { get; set; }

            public int SalCodeDeduction { get; set; }

            public int SalCodeCumulatively { get; set; }

            public int SalCodeNotCalculate { get; set; }

            public int SalCodeBenefitThird { get; set; }

            public int SalCodeHelpSalCode { get; set; }

            public int SalCodeInvisible { get; set; }

            public int SalCodeAlwaysVisible { get; set; }

            public int SalCodeDefault { get; set; }

            /// <summary>
            /// The NetUpCount group holds an int flag, an int wage type reference, a double
            /// exactness and an int repetition count.
            /// </summary>
            public int SalCodeNetUpCount { get; set; }

            public int SalCodeNetUpCountSalCode { get; set; }

            public double SalCodeNetUpCountExactness { get; set; }

            public int SalCodeNetUpCountRepetitions { get; set; }

            public int SalCodeUnitCorrectable { get; set; }

            public int SalCodeRateCorrectable { get; set; }

            /// <summary>
            /// Description, unit, posting formula and rate are text here.
            /// </summary>
            public string SalCodeDescription { get; set; }

            public string SalCodeUnit { get; set; }

            public string SalCodePostingFormula { get; set; }

            public string SalCodeRate { get; set; }

            public string SalCodeUnitSalaryStatement { get; set; }

            public string SalCodeRateSalaryStatement { get; set; }

            /// <summary>
            /// The Lc columns describe four conditions, each with a field, an operator and a value
            /// as ints. They are joined in pairs by SalCodeLcRelationship1u2 and
            /// SalCodeLcRelationship3u4; SalCodeLcIndividually is text.
            /// </summary>
            public string SalCodeLcIndividually { get; set; }

            public int SalCodeLcField1 { get; set; }

            public int SalCodeLcOperator1 { get; set; }

            public int SalCodeLcValue1 { get; set; }

            public int SalCodeLcRelationship1u2 { get; set; }

            public int SalCodeLcField2 { get; set; }

            public int SalCodeLcOperator2 { get; set; }

            public int SalCodeLcValue2 { get; set; }

            public int SalCodeLcField3 { get; set; }

            public int SalCodeLcOperator3 { get; set; }

            public int SalCodeLcValue3 { get; set; }

            public int SalCodeLcRelationship3u4 { get; set; }

            public int SalCodeLcField4 { get; set; }

            public int SalCodeLcOperator4 { get; set; }

            public int SalCodeLcValue4 { get; set; }

            public int SalCodeRelationshipJob { get; set; }

            public int SalCodeRelationshipIndividual { get; set; }

            public int SalCodePostingInEmpl { get; set; }

            /// <summary>
            /// SalCodeSalaryStatementSum is an int, while the unit and rate under the same prefix
            /// are text in this record.
            /// </summary>
            public int SalCodeSalaryStatementSum { get; set; }

            public string SalCodeSalaryStatementUnit { get; set; }

            public string SalCodeSalaryStatementRate { get; set; }

            /// <summary>
            /// The lower-case b_ flags, FaktorBVG and QSTKorr are ints; StatistikKuerzel is text.
            /// </summary>
            public int b_pflichtuvgz { get; set; }

            public int b_BVGRueck { get; set; }

            public int FaktorBVG { get; set; }

            public int QSTKorr { get; set; }

            public string StatistikKuerzel { get; set; }

            public int b_basislohnart { get; set; }

            /// <summary>
            /// Standard is a bool, the only bool among the record classes in this file; all other
            /// flags are ints.
            /// </summary>
            public bool Standard { get; set; }
            #endregion
            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }
            #endregion
        }

        /// <summary>
        /// Row of the sal_vrcPER00400 view with years of service and anniversary month, for the
        /// anniversary and address lists.
        /// </summary>
        public class RecordvrcPER00400
        {
            #region Felder

            /// <summary>
            /// EmplKey precedes FK_Firma here, and no property in this class is tagged.
            /// </summary>
            public int EmplKey { get; set; }

            [QualifiedNameAttribute("sal_vrcPER00400.FK_Firma")]
            public int FK_Firma { get; set; }

            public string EmplNo { get; set; }

            public string EmplShortName { get; set; }

            public string EmplName { get; set; }

            public string EmplFirstName { get; set; }

            /// <summary>
            /// The street is named EmplStreet in this record, where the other records use
            /// EmplAddress.
            /// </summary>
            public string EmplStreet { get; set; }

            public string EmplZIP { get; set; }

            public string EmplCity { get; set; }

            public string EmplEMail { get; set; }

            public DateTime EmplEntranceDate { get; set; }

            /// <summary>
            /// Years of service and anniversary month are ints.
            /// </summary>
            public int EmplYearsOfService { get; set; }

            public int EmplAnniversaryMonth { get; set; }

            /// <summary>
            /// The leave date and technical entrance are non-nullable, so missing values read as
            /// DateTime.MinValue.
            /// </summary>
            public DateTime EmplLeaveDate { get; set; }

            public DateTime EmplTechnicalEntrance { get; set; }

            #endregion

            #region Kunden Absenderdaten

            public string ClientCaption { get; set; }

            public string ClientStreet { get; set; }

            public string ClientZip { get; set; }

            public string ClientCity { get; set; }
            #endregion
        }

        #endregion

        /// <summary>
        /// Central entry point that maps a report type to its data provider. Each branch reads its
        /// parameters through ReportParams and, in most branches, adds the session company. Types
        /// without a branch return null, not an empty list, so callers must handle null.
        /// </summary>
        public System.Collections.ArrayList GetReportData(ParameterCollection p, ReportDataType reportDataType)
        {
            // Every case returns, so no branch falls through into the next. Stacked case labels
            // are how several report types share one provider; for example, ReportDataType.LSP
            // reaches the same LohnBlattPers call as LohnBlatt.
            switch (reportDataType)
            {
                // LSE, Jubilaeum and PersAdress each map to a method of the same name.
                case ReportDataType.LSE:
                    return LSE(p);
                case ReportDataType.Jubilaeum:
                    return Jubilaeum(p);
                case ReportDataType.PersAdress:
                    return PersAdress(p);
                // Geburtstag is the only branch that passes the report type on. Its provider's
                // GetData receives the type, so the type can influence which rows come back.
                case ReportDataType.Geburtstag:
                    return Geburtstag(p, reportDataType);
                // Differenzen is one of two branches that use the wage type numbers resolved in
                // the constructor; the payslip group below is the other.
                case ReportDataType.Differenzen:
                    return Differenzen(p);
                // Three payslip variants share one provider. They differ only in layout, not in
                // the data gathered.
                case ReportDataType.LohnBlatt:
                case ReportDataType.LSP:
                case ReportDataType.LohnBlattOhneBilanz:
                    return LohnBlattPers(p);
                // PK and BVG build their arguments in the same order with the same defaults. They
                // differ only in the provider type.
                case ReportDataType.PK:
                    return PK(p);
                case ReportDataType.BVG:
                    return BVG(p);
                // The QST report type is served by QSTPers, which turns a canton beginning with
                // "Alle" into an empty string before passing it on.
                case ReportDataType.QST:
                    return QSTPers(p);
                // Vorerfassung and VorerfassungLohnart take identical inputs and differ only in
                // the provider.
                case ReportDataType.Vorerfassung:
                    return Vorerfassung(p);
                case ReportDataType.VorerfassungLohnart:
                    return VorerfassungLohnart(p);
                // VerarbeitungsProtokoll passes the run, the employee list and the company.
                case ReportDataType.VerarbeitungsProtokoll:
                    return VerarbeitungsProtokoll(p);
                // The payout-list report type is served by the child-allowance provider, not by
                // the payout list provider that Auszahlung uses. Keep this mapping in mind before
                // changing either case.
                case ReportDataType.Auszahlungsliste:
                    return AusbezahlteKiZu(p);
                // These four report types share the FibuDetail provider and its full set of range
                // filters.
                case ReportDataType.FibuDetail:
                case ReportDataType.LA_Kostenstelle_Miti:
                case ReportDataType.LA_Kostenstelle_MiKst:
                case ReportDataType.FibuMitarbeiterKst:
                    return FibuDetail(p);
                // FibuSaldo, FibuLoaFibuKst and Lohnarten each map one to one to a method of the
                // same name.
                case ReportDataType.FibuSaldo:
                    return FibuSaldo(p);
                case ReportDataType.FibuLoaFibuKst:
                    return FibuLoaFibuKst(p);
                case ReportDataType.Lohnarten:
                    return Lohnarten(p);
                // The payment list uses the payout list provider, filtered by payment type and
                // company account.
                case ReportDataType.Auszahlung:
                    return Auszahlung(p);
                // Null here means "no data source for this report type". Adding a new report type
                // needs its own case, or the report gets no data.
                default:
                    return null;
            }
        }

        #region VerarbeitungsProtokoll

        /// <summary>
        /// Processing log for one payroll run, limited to the selected employees of the current
        /// company.
        /// </summary>
        private ArrayList VerarbeitungsProtokoll(ParameterCollection par)
        {
            // A new ReportParams is built from the collection on every call; no two branches share
            // one.
            var rp = new ReportParams(par);

            // The company is read from the session at call time. The same parameters therefore
            // select another company's log once the session company changes.
            var dao = ioc.Bootstrapper.GetInstance<Reports.VerarbeitungsProtokoll.VerarbeitungsProtokollDevExpressDataProvider>()
                .AddParameters(
                    rp.LohnLauf, 
                    rp.MitarbeiterList, 
                    SessionManager.Current.Firma);

            // GetData is called on the object that AddParameters returned, so the run, employee
            // list and company set there apply to the query.
            return dao.GetData();
        }

        #endregion

        #region Vorerfassung

        /// <summary>
        /// Pre-entry list for one payroll run, limited to a wage type range and the selected
        /// employees. A null bound is passed on as null; no default is applied here.
        /// </summary>
        private ArrayList Vorerfassung(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // The arguments go in as run, wage type from, wage type to, employees and company.
            // VonLoa and BisLoa are passed without defaults, unlike in Differenzen.
            var dao = ioc.Bootstrapper.GetInstance<Reports.Vorerfassung.VorerfassungDevExpressDataProvider>().AddParameters(
                rp.LohnLauf,
                rp.VonLoa,
                rp.BisLoa,
                rp.MitarbeiterList, SessionManager.Current.Firma);
            return dao.GetData();
        }

        /// <summary>
        /// Same inputs as Vorerfassung, served by the provider that groups by wage type.
        /// </summary>
        private ArrayList VorerfassungLohnart(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // The same five arguments in the same order as Vorerfassung, chained directly into
            // GetData.
            return ioc.Bootstrapper.GetInstance<Reports.VorerfassungLohnart.VorerfassungLohnartDevExpressDataProvider>().AddParameters(
                    rp.LohnLauf,
                    rp.VonLoa,
                    rp.BisLoa,
                    rp.MitarbeiterList,SessionManager.Current.Firma)
                .GetData(); 
        }

        #endregion

        #region PersAdress

        /// <summary>
        /// Address list. Unlike most branches, it passes the report language and no company. The
        /// result is copied into a new ArrayList, so the caller gets its own list, not the
        /// provider's.
        /// </summary>
        private ArrayList PersAdress(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // Only the employee list and the report language are passed; the session company is
            // not among the arguments.
            var dao = ioc.Bootstrapper.GetInstance<Reports.AdressListe.AdressListeDevExpressDataProvider>().AddParameters(rp.MitarbeiterList, rp.Language);

            // The query expression compiles only because this provider's GetData returns a
            // sequence that supports LINQ query syntax, such as a generic list, unlike the
            // providers whose ArrayList result the other branches return directly. ToList
            // materialises it, and the ArrayList constructor copies the items into a new list.
            return new ArrayList((from d in dao.GetData() select d).ToList());
        }

        #endregion

        #region LSE

        /// <summary>
        /// Wage structure survey data for the selected employees of the current company.
        /// </summary>
        private ArrayList LSE(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // Only the employee list and the company are passed; there is no run, date or wage
            // type filter.
            return ioc.Bootstrapper.GetInstance<Reports.LSE.LSEDevExpressDataProvider>().AddParameters(rp.MitarbeiterList, SessionManager.Current.Firma)
                .GetData();
        }
        #endregion

        #region BVG

        /// <summary>
        /// Statement for BVG over a month range of one year. Missing months default to 1 and 12,
        /// and a missing year to the current year from DateTime.Today. For example, VonMonat 4 with
        /// BisMonat and Jahr missing gives months 4 to 12 of the current year.
        /// </summary>
        private ArrayList BVG(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // The company comes before the employee list here, as in PK. QSTPers and
            // AusbezahlteKiZu pass the list first and the company last.
            var dao = ioc.Bootstrapper.GetInstance<BVGAbrechnungDevExpressDataProvider>()
                .AddParameters(
                    rp.VonMonat ?? 1,
                    rp.BisMonat ?? 12,
                    rp.Jahr ?? DateTime.Today.Year,
                    SessionManager.Current.Firma, 
                    rp.MitarbeiterList);

            return dao.GetData();
        }
        #endregion

        #region PK

        /// <summary>
        /// Same inputs and defaults as BVG, served by the PK provider. With every parameter
        /// missing, it covers months 1 to 12 of the current year.
        /// </summary>
        private ArrayList PK(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // The ?? operator replaces each missing value separately. A given year from the past
            // stays as given even when both months are missing, which then span that whole past
            // year.
            var dao = ioc.Bootstrapper.GetInstance<PKAbrechnungDevExpressDataProvider>()
                .AddParameters(
                    rp.VonMonat ?? 1,
                    rp.BisMonat ?? 12,
                    rp.Jahr ?? DateTime.Today.Year,
                    SessionManager.Current.Firma,
                    rp.MitarbeiterList);


            return dao.GetData();
        }
        #endregion

        #region FibuDetail

        /// <summary>
        /// Detailed bookkeeping list. Every from/to pair is passed through unchanged, so a null
        /// bound is left to the provider to treat as open. The order of the pairs must match the
        /// provider's parameter list.
        /// </summary>
        private ArrayList FibuDetail(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // Thirteen arguments: employees and run, then the date, wage type, amount, account and
            // cost-centre pairs, and the company last. Adjacent bounds of the same kind can be
            // swapped without a compile error.
            return ioc.Bootstrapper.GetInstance<Reports.FibuDetail.FibuDetailDevExpressDataProvider>()
                .AddParameters(
                    rp.MitarbeiterList, 
                    rp.LohnLauf, 
                    rp.VonDatum,
                    rp.BisDatum, 
                    rp.VonLoa, 
                    rp.BisLoa, 
                    rp.VonBetrag,
                    rp.BisBetrag, 
                    rp.VonFibu, 
                    rp.BisFibu, 
                    rp.VonKst, 
                    rp.BisKst, 
                    SessionManager.Current.Firma)
                .GetData();
        }

        #endregion

        #region FibuSaldo

        /// <summary>
        /// Bookkeeping balances per account within the given account and amount ranges.
        /// </summary>
        private ArrayList FibuSaldo(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // The account range comes before the amount range here, the reverse of FibuDetail,
            // where the amounts precede the accounts.
            return ioc.Bootstrapper.GetInstance<Reports.FibuSaldo.FibuSaldoDevExpressDataProvider>()
                .AddParameters(
                    rp.MitarbeiterList, 
                    rp.LohnLauf, 
                    rp.VonFibu, 
                    rp.BisFibu, 
                    rp.VonBetrag,
                    rp.BisBetrag, 
                    SessionManager.Current.Firma)
                .GetData();
        }
        #endregion

        #region FibuLoaFibuKst

        /// <summary>
        /// Bookkeeping by wage type, account and cost centre for one run. No employee filter is
        /// applied.
        /// </summary>
        private ArrayList FibuLoaFibuKst(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // Only the run, the wage type range and the company are passed; there is no amount,
            // account or employee filter.
            return ioc.Bootstrapper.GetInstance<Reports.FibuLoaFibuKst.FibuLoaFibuKstDevExpressDataProvider>()
                .AddParameters(
                    rp.LohnLauf, 
                    rp.VonLoa, 
                    rp.BisLoa,
                    SessionManager.Current.Firma)
                .GetData();
        }
        #endregion

        #region Geburtstag

        /// <summary>
        /// Birthday list for a month range. The months are passed without defaults, so null bounds
        /// are left to the provider.
        /// </summary>
        private ArrayList Geburtstag(ParameterCollection par, ReportDataType reportType)
        {
            var rp = new ReportParams(par);

            // The company comes second here, after the employee list and before the months.
            // GetData receives the report type, which in this branch is always Geburtstag, because
            // GetReportData calls this method only from that case.
            return ioc.Bootstrapper.GetInstance<Reports.StundenFerienKontrolle.GeburtstagDevExpressDataProvider>()
                .AddParameters(
                    rp.MitarbeiterList, 
                    SessionManager.Current.Firma, 
                    rp.VonMonat,
                    rp.BisMonat)
                .GetData(reportType);
        }
        #endregion

        #region Jubilaeum

        /// <summary>
        /// Anniversary list for a month range, without defaults for the months.
        /// </summary>
        private ArrayList Jubilaeum(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // The same argument order as Geburtstag, but GetData is called without a report type.
            return ioc.Bootstrapper.GetInstance<Reports.Jubilaeum.JubilaeumDevExpressDataProvider>()
                .AddParameters(
                    rp.MitarbeiterList, 
                    SessionManager.Current.Firma, 
                    rp.VonMonat,
                    rp.BisMonat)
                .GetData();
        }
        #endregion

        #region Differenzen

        /// <summary>
        /// Compares two payroll runs (LohnLauf and LohnLauf2). If no wage type range is given, both
        /// bounds default to the net wage type. The comparison then covers exactly the net pay, one
        /// wage type wide.
        /// </summary>
        private ArrayList Differenzen(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // The company comes second, the wage type range third and fourth, then the two runs
            // and the amount range. If VonLoa is missing and BisLoa is given, the range runs from
            // the net wage type to BisLoa. If both are given, the constructor's value is not used
            // at all.
            return ioc.Bootstrapper.GetInstance<Reports.Differenzen.DifferenzenDevExpressDataProvider>()
                .AddParameters(
                    rp.MitarbeiterList,
                    SessionManager.Current.Firma,
                    rp.VonLoa ?? NETTOLOHN,
                    rp.BisLoa ?? NETTOLOHN,
                    rp.LohnLauf,
                    rp.LohnLauf2,
                    rp.VonBetrag,
                    rp.BisBetrag)
                .GetData();
        }

        #endregion

        #region AusbezahlteKiZu

        /// <summary>
        /// Reached from GetReportData under the Auszahlungsliste report type. Months and year are
        /// filled as in BVG: with VonMonat missing, BisMonat 6 and Jahr missing, the provider
        /// receives months 1 to 6 of the current year.
        /// </summary>
        private ArrayList AusbezahlteKiZu(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // The argument order is months, year, canton, employee list and company, the same
            // order as in QSTPers.
            var dao = ioc.Bootstrapper.GetInstance<AusbezahlteKiZuDevExpressDataProvider>()
                .AddParameters(
                    rp.VonMonat ?? 1,
                    rp.BisMonat ?? 12,
                    rp.Jahr ?? DateTime.Today.Year,
                    rp.Kanton,
                    rp.MitarbeiterList, 
                    SessionManager.Current.Firma);

            return dao.GetData();
        }

        #endregion

        #region QSTAbrechnungRekap

        /// <summary>
        /// Withholding-tax recap. Missing months default to the full year (1 to 12) and a missing
        /// year to the current calendar year. Note that DateTime.Today is read at call time, so a
        /// report run just after New Year defaults to the new year.
        /// </summary>
        private ArrayList QSTPers(ParameterCollection par)
        {
            var rp = new ReportParams(par);

            // Canton handling traced: null or an empty string gives an empty string; "Alle
            // Kantone" begins with "Alle" and also gives an empty string; "ZH" is passed as "ZH".
            // StartsWith with a single string argument is case-sensitive and culture-sensitive, so
            // "alle" in lower case is passed on unchanged. The null test comes first, so
            // StartsWith never runs on null.
            var dao = ioc.Bootstrapper.GetInstance<QSTAbrechnungRekapDevExpressDataProvider>()
                .AddParameters(
                    rp.VonMonat ?? 1,
                    rp.BisMonat ?? 12,
                    rp.Jahr ?? DateTime.Today.Year,
                    string.IsNullOrEmpty(rp.Kanton) || rp.Kanton.StartsWith("Alle") ? string.Empty : rp.Kanton,
                    rp.MitarbeiterList,
                    SessionManager.Current.Firma);

            return dao.GetData();
        }
        #endregion

        #region LohnBlattPers

        /// <summary>
        /// Payslips. Passes the net and gross wage type numbers resolved in the constructor along
        /// with the filters, so the provider can pick those lines out without looking them up
        /// again.
        /// </summary>
        private ArrayList LohnBlattPers(ParameterCollection par)
        {
            // NurMitAuszahlung comes first, then the run and the employees. This is the only
            // branch that passes department, postal place, wage status and the previous-month
            // switch.
            var rp = new ReportParams(par);

            // The filters are passed positionally. Several are of the same kind (from/to wage
            // type, from/to amount), so swapping arguments compiles without error and silently
            // changes the selection.
            return ioc.Bootstrapper.GetInstance<LohnBlattPersDevExpressDataProvider>()
                .AddParameters(
                    rp.NurMitAuszahlung,
                    rp.LohnLauf,
                    rp.MitarbeiterList, 
                    rp.VonLoa,
                    rp.BisLoa, 
                    rp.VonBetrag,
                    rp.BisBetrag, 
                    rp.AbteilungKey,
                    rp.PlzOrtKey,
                    rp.LohnstatusNr,
                    rp.VormonatBeachten,
                    NETTOLOHN,
                    BRUTTOLOHN)
                .GetData();
        }
        #endregion

        #region Auszahlung

        /// <summary>
        /// Payment list for one run, filtered by payment type and company account.
        /// </summary>
        private ArrayList Auszahlung(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // The provider is resolved first and configured in the return statement; AddParameters
            // still runs before GetData.
            var dao = ioc.Bootstrapper.GetInstance<AuszahlungslisteDevExpressDataProvider>();

            // The arguments are run, employees, payment type, company account and company.
            // ZahlungsArt and Firmakonto are read only by this branch.
            return dao.AddParameters(
                    rp.LohnLauf,
                    rp.MitarbeiterList,
                    rp.ZahlungsArt,
                    rp.Firmakonto,
                    SessionManager.Current.Firma)
                .GetData();
        }

        #region Unterreports

        /// <summary>
        /// Returns the payout rows of one payroll run for the current company, for use as
        /// sub-report data. LLKey is the run key. A pkey of -1 means all employees, and any other
        /// value limits the rows to that employee. The result is never empty; see the placeholder
        /// step below.
        /// </summary>
        public System.Collections.ArrayList SubReportAuszahlung(int LLKey, int pkey)
        {
            // Builds the select list from the public property names of RecordvrPAO00100. Renaming,
            // adding or removing a property there changes the columns requested here, so the view
            // has to offer a column of the same name for every property.
            string WhereQuery = "SELECT DISTINCT " + PropertyHelper.GetPropNames<RecordvrPAO00100>() + " FROM sal_vrPAO00100 ";
            // The LEFT JOIN keeps payout rows that have no matching employee record. DISTINCT
            // removes duplicates if the join yields more than one row per payout.
            WhereQuery += "LEFT JOIN sal_mitarbeiter ON sal_vrPAO00100.PayoffEmplKey = sal_mitarbeiter.key_mitarbeiter ";
            // The company always comes from the current session, never from a parameter, so one
            // company never receives another company's payout rows.
            WhereQuery += $"WHERE (sal_vrPAO00100.FK_Firma = {SessionManager.Current.Firma})";
            // LLKey and pkey are ints, so the interpolated text can only hold a number. With no
            // matching run the query returns no rows, and the placeholder record is returned.
            WhereQuery += $" AND (sal_vrPAO00100.ParRunKey = {LLKey})";

            // -1 is the "all employees" marker. Every other value, including 0, is applied as a
            // filter, and 0 will normally match nothing.
            if (pkey != -1)
            {
                // Example: LLKey 17 and pkey 42 append " AND (sal_vrPAO00100.PayoffEmplKey = 42)".
                // With pkey -1, the statement ends after the run condition.
                WhereQuery += $" AND (sal_vrPAO00100.PayoffEmplKey = {pkey})";
            }

            // The list is created before the query runs, so it exists even when the query returns
            // nothing, and the placeholder step can add to it.
            var li = new System.Collections.ArrayList();
            // The query runs on the default XPO session, not through a provider from the container
            // as the report branches do, so it uses whatever data layer that session is bound to.
            var sd = DevExpress.Xpo.XpoDefault.Session.ExecuteQuery(WhereQuery);
            // ExecuteQuery may hand back no result at all, so both the result and its set are
            // checked before anything reads the first result set.
            if (sd?.ResultSet != null
                && sd.ResultSet[0].Rows.Any())
            {
                // Only the first result set is read, because the statement is a single SELECT.
                for (int i = 0; i < sd.ResultSet[0].Rows.Count(); i++)
                {
                    // CopyValues matches the row values to the record properties. It relies on the
                    // values coming back in the same order as the select list GetPropNames
                    // produced above.
                    RecordvrPAO00100 recordvrPAO00100 = PropertyHelper.CopyValues(new RecordvrPAO00100(), sd.ResultSet[0].Rows[i].Values);
                    // Rows are added in the order the result set delivers them. The statement has
                    // no ORDER BY, so that order is left to the database.
                    li.Add(recordvrPAO00100);
                }
            }

            // An empty result still returns one record with all default values, so the sub-report
            // gets a row to bind to instead of an empty source. Callers that count rows will
            // therefore see 1, never 0.
            if (li.Count == 0)
            {
                // new RecordvrPAO00100() holds 0 in every int and double, null in every string and
                // DateTime.MinValue in every date.
                li.Add(new RecordvrPAO00100());
            }

            // The returned list always holds at least one entry: either the copied rows or the
            // single placeholder.
            return li;
        }
        #endregion

        #endregion

        #region Lohnarten

        /// <summary>
        /// Wage type list for a wage type range of the current company, independent of any payroll
        /// run.
        /// </summary>
        private ArrayList Lohnarten(ParameterCollection par)
        {
            var rp = new ReportParams(par);
            // The provider is resolved before it is configured; the chain below still calls
            // AddParameters before GetData.
            var dao = ioc.Bootstrapper.GetInstance<LohnartenDevExpressDataProvider>();

            // Only the wage type range and the company are passed. VonLoa and BisLoa go through
            // without defaults, so a missing bound reaches the provider as null.
            return dao.AddParameters(
                rp.VonLoa,
                rp.BisLoa,
                SessionManager.Current.Firma).GetData();
        }
        #endregion
    }
}
