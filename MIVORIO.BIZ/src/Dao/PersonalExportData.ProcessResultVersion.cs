/*
 * Builds one export table of personal, bank, tax and payroll figures, with one row per processed
 * person for a given pay month. GetProcessResult opens a database accessor and its two DAO
 * factories, loads shared reference data, then walks the person list. For each person it fills the
 * row with master data and placeholder values, then overwrites the placeholders with sums taken
 * from offsets, payslip data, calculation lists, offset dispatchers and direct SQL queries. The
 * column-name constants tie each value to a column of the typed PersonalExportDataTable. The row
 * is added to the table only after all of its columns are filled, and the filled table is returned
 * after the accessor block ends.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MailClientOauth2.Common;
using NLog;
using Payroll.DataAccess;
using Payroll.DataAccess.Reports;
using Payroll.Model;
using Payroll.Model.Utility;
using Payroll.Serializers;
using PayrollAdminBIZ;
using MIVORIO.BIZ.Dao.Report;
using StructureMap;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public partial class PersonalExportData
    {
        #region Field Colum Name
        /// <summary>
        /// Each constant is the exact column name used with the typed row's string indexer. A name
        /// the table does not define only fails at run time, when the indexer throws
        /// ArgumentException, so any renamed table column must be changed here as well.
        /// </summary>
        private const string COLUMN_ORDER_NUMBER = "ORDER_NR";
        private const string COLUMN_VORGANG_NAME = "DESCRIPTION";
        private const string COLUMN_KST_NUM = "KST_NUM";
        private const string COLUMN_KST_NAME = "KST1_NAME";
        private const string COLUMN_KST2_NUM = "KST2_NUM";
        private const string COLUMN_KST2_NAME = "KST2_NAME";
        private const string COLUMN_STATUS = "VS_ACTIVE";
        private const string COLUMN_FIRMA = "COMPANY";
        private const string COLUMN_BU = "BUSINESS_UNIT";
        private const string COLUMN_SP = "SALESPOINT";
        private const string COLUMN_PERS_NUMMER = "PERS_NR";
        private const string COLUMN_PERS_NAME = "NAME";
        private const string COLUMN_PERS_VORNAME = "FIRSTNAME";
        private const string COLUMN_PERS_KURZNAME = "SHORT_NAME";
        private const string COLUMN_ANGESTELLEN_AHV = "ESV_NUMBER";
        private const string COLUMN_ANGESTELLEN_ISCHLAG = "STREET";
        private const string COLUMN_ANGESTELLEN_ICITY = "CITY";
        private const string COLUMN_ANGESTELLEN_PLZ = "ZIP";
        private const string COLUMN_GEBURTSTAG = "BIRTHDAY";
        private const string COLUMN_EINTRITSTAG = "ENTRYDATE";
        private const string COLUMN_AUSTRITTSTAG = "TERMINATIONDATE";
        private const string COLUMN_ZUGANGSTAG1 = "LASTDATE_ACCESS1";
        private const string COLUMN_ZUGANGSTAG2 = "LASTDATE_ACCESS2";
        private const string COLUMN_NATIONALITAT = "NATIONALITY";
        private const string COLUMN_GESCHLECHT = "GENDER";
        private const string COLUMN_ZIVILSTAND = "CIVIL";
        private const string COLUMN_NAHERER_ANGABEN = "MA_REFERENZ";
        private const string COLUMN_NUMMER_QST = "TARIF";
        private const string COLUMN_BewilligungsartID = "PERMITID";
        private const string COLUMN_BewilligungsartName = "NAMEBEWILLIGUNG";
        private const string COLUMN_BIS_DATUM = "END_DATE";
        private const string COLUMN_QSTHAUPTKASSENNR = "QST_HAUPTKASSEN_NR";
        private const string COLUMN_PERSONLAR_ANREDE = "PERSONLAR_ANREDE";
        private const string COLUMN_BANKEN = "BANK";
        private const string COLUMN_BankVerbindung = "BANKVERBINDUNG";
        private const string COLUMN_BankVerbindung2 = "BANKVERBINDUNG2";
        private const string COLUMN_BLZ = "BLZ";
        private const string COLUMN_BLZ2 = "BLZ2";
        private const string COLUMN_NUMMER_KTO = "NR";
        private const string COLUMN_NUMMER_KTO2 = "NR2";
        private const string COLUMN_SENDUNG_D_TEIL = "SENDUNG_D_TEIL";
        private const string COLUMN_SENDUNG_F_TEIL = "SENDUNG_F_TEIL";
        private const string COLUMN_SENDUNG_I_TEIL = "SENDUNG_I_TEIL";
        private const string COLUMN_FERIEN_TAENDNIS = "FERIEN_TAGE";
        private const string COLUMN_ANSPRICH_FERIEN = "FERIEN_ANSPRUCH_TAGE";
        private const string COLUMN_WAHR_FERIEN = "FERIEN_OFFEN_TAGE";
        private const string COLUMN_Lohnausweisnummer = "LOHNAUSWEIS_NUMMER";
        private const string COLUMN_Konfessionsnummer = "KONFESSION_NUMMER";
        private const string COLUMN_SPRACHE = "SPRACHE";
        private const string COLUMN_ISO_SPRACHE = "ISO_SPRACHE3";
        private const string COLUMN_ISO_LAND = "ISO_LAND3";
        private const string COLUMN_ISO_SPRACHE2 = "ISO_SPRACHE2";
        private const string COLUMN_ISO_LAND2 = "ISO_LAND2";
        private const string COLUMN_D_1_FREIBETRAG = "D_1_FREIBETRAG";
        private const string COLUMN_D_1_CHF_FREIBETRAG = "D_1_CHF_FREIBETRAG";
        private const string COLUMN_D_1_PROZENT = "D_1_PROZENT";
        private const string COLUMN_D_1_CHF_PROZENT = "D_1_CHF_PROZENT";
        private const string COLUMN_D_1_PROZENTFREIBETRAG = "D_1_PROZENTFREIBETRAG";
        private const string COLUMN_D_1_CHF_PROZENTFREIBETRAG = "D_1_CHF_PROZENTFREIBETRAG";
        private const string COLUMN_D_1_MAX = "D_1_MAX";
        private const string COLUMN_D_1_CHF_MAX = "D_1_CHF_MAX";
        private const string COLUMN_AMT = "AMT";
        private const string COLUMN_NACHNAME = "CIVILNAME";
        private const string COLUMN_AUFENTHALTSORT = "RESIDENSE_CITY";
        private const string COLUMN_AUFENTHALTSPLZ = "RESIDENSE_ZIP";
        private const string COLUMN_AUFENTHALTSORT_ISCHLUSSEL = "RESIDENSE_CITY_KEY";
        private const string COLUMN_GEBURTSORT = "BIRTHPLACE";
        private const string COLUMN_GEBURTSZUSATZ = "BIRTHPLACE_ADDITIONS";
        private const string COLUMN_GEBURTSPLZ = "BIRTHPLACE_ZIP";
        private const string COLUMN_GEBURTSORT_ISCHLUSSEL = "BIRTHPLACE_CITY_KEY";
        private const string COLUMN_GEBURTSKANTON = "BIRTHPLACE_CANTON";
        private const string COLUMN_LOGINID = "LOGIN_ID";
        private const string COLUMN_LOHN_AUSWEIS = "LOHNAUSWEIS";
        private const string COLUMN_AUSGINABE_CODE = "AUSGABE_CODE";
        private const string COLUMN_VERS_LEIST = "VERS_LEIST";
        private const string COLUMN_STUD_NAME = "PERSONAL_ANREDE";
        private const string COLUMN_OFFEN_BETRAG = "UOFFEN_BETRAG";
        private const string COLUMN_AKTION_BETRAG = "UAKTION_BETRAG";
        private const string COLUMN_VE_LOHN_BETRAG = "UVE_LOHN_BETRAG";
        private const string COLUMN_VE_KINDER_KINDER_BETRAG = "UVE_KINDER_KINDER_BETRAG";
        private const string COLUMN_VE_AUSB_BETRAG = "UVE_AUSB_BETRAG";
        private const string COLUMN_SFAHRTEN_DETAIL = "USFAHRTEN_ANZAHL";
        private const string COLUMN_SFAHRTEN = "SFAHRTEN";
        private const string COLUMN_AUFWAND_PRIVAT = "AUFWAND_PRIVAT";
        private const string COLUMN_FIXKOSTEN = "FIXKOSTEN";
        private const string COLUMN_WEGKOSTENENTSCH_PAUSCH = "WEGKOSTENENTSCH_PAUSCH";
        private const string COLUMN_Anrechnung_A = "ANRECHNUNG_A";
        private const string COLUMN_Anrechnung_B = "ANRECHNUNG_B";
        private const string COLUMN_VE = "VE";
        private const string COLUMN_BSV_ABZUG = "BSV_ABZUG";
        private const string COLUMN_BSV_PFLICHTIG = "BSV_PFLICHTIG";
        private const string COLUMN_BSV_LOHNTEIL = "BSV_LOHNTEIL";
        private const string COLUMN_BSV_LEISTUNG = "BSV_LEISTUNG";
        private const string COLUMN_BVG_PRIMAREINKUNFT = "BVG_PRIMAREINKOM";
        /// <summary>
        /// The value ends in a trailing space, and the row indexer looks the column up by this
        /// exact text, including that space.
        /// </summary>
        private const string COLUMN_BVG_ZUFALLIGEEINKUNFT = "BVG_ZUFALEINKOM ";
        private const string COLUMN_AHV_LOHNSUMME = "AHV_LOHNSUMME";
        private const string COLUMN_QST_LOHNSUMME = "QST_LOHNSUMME";
        private const string COLUMN_NBU_TOTAL = "NBU_TOTAL";
        private const string COLUMN_LOEHNE = "LOEHNE";
        private const string COLUMN_FERIEN_KONTINGENT_MONATLICH = "FERIEN_KONTINGENT_MONATLICH";
        private const string COLUMN_F_RESTFERIEN = "F_RESTFERIEN";
        private const string COLUMN_DATE_TO = "DATE_TO";
        private const string COLUMN_DATE_FROM = "DATE_FROM";
        private const string COLUMN_D_1_FREIBETRAG_ELTERN = "D_1_FREIBETRAG_ELTERN";
        private const string COLUMN_D_1_CHF_FREIBETRAG_ELTERN = "D_1_CHF_FREIBETRAG_ELTERN";
        private const string COLUMN_D_1_PROZENT_ELTERN = "D_1_PROZENT_ELTERN";
        private const string COLUMN_D_1_CHF_PROZENT_ELTERN = "D_1_CHF_PROZENT_ELTERN";
        private const string COLUMN_D_1_PROZENTFREIBETRAG_ELTERN = "D_1_PROZENTFREIBETRAG_ELTERN";
        private const string COLUMN_D_1_CHF_PROZENTFREIBETRAG_ELTERN = "D_1_CHF_PROZENTFREIBETRAG_ELTERN";
        private const string COLUMN_D_1_MAX_ELTERN = "D_1_MAX_ELTERN";
        private const string COLUMN_D_1_CHF_MAX_ELTERN = "D_1_CHF_MAX_ELTERN";
        #endregion
        /// <summary>
        /// Column-name lookup that stays null until GetProcessResult fills it from
        /// CreateNewColumNameDictionary at the start of each run.
        /// </summary>
        private Dictionary<string, int> _columnNames = null;
        #region Method
        /// <summary>
        /// Builds the export table for the given persons and pay month. Most per-person figures
        /// come from tempMonth, the month that Helper.CheckPayMonthForNewStarters derives for each
        /// employee, and not from the month passed in. The payDate and dgDetail parameters are not
        /// read in this method.
        /// </summary>
        public PayrollReportSet.PersonalExportDataTableDataTable GetProcessResult(List<Person> lstProcessedPersons, Month month, DateTime payDate, MonitoringMsgLogger dgDetail)
        {
            // When IsNullOrEmpty reports the list as null or empty, the method returns null
            // instead of an empty table, so callers have to handle a null result.
            if (lstProcessedPersons.IsNullOrEmpty())
                return null;
            // The table is created outside the accessor delegate so that the rows added inside the
            // closure are still available when the method returns.
            PayrollReportSet.PersonalExportDataTableDataTable lorrerelLohnExportDataTable = new PayrollReportSet.PersonalExportDataTableDataTable();
            // All database work runs inside this delegate, which receives the accessor. Both DAO
            // factories are created from it and disposed before the delegate returns.
            XpoHelper.ExecuteAsDB(delegate (IDBAccessor dbaccessor)
            {
                using (Payroll.DB.ModelDaoFactory modelDAOFactory = Payroll.DB.ModelDaoFactory.GetFactory(dbaccessor.ModelDataLayer))
                {
                    using (PayrollDAOFactory bizDAOFactory = PayrollDAOFactory.GetFactory(dbaccessor.DataLayer))
                    {
                        // Reference collections are loaded once, before the per-person loop, so
                        // each person does not trigger these lookups again.
                        XPCollection<PayType> xpAllPayType = modelDAOFactory.PayTypeDao.FindAll();
                        XPCollection<MunicipalityTax> allClientMunicipalityTaxes = modelDAOFactory.MunicipalityTaxDao.FindAll();
                        XPCollection<BillingType> allBillingTypes = modelDAOFactory.BillingTypeDao.FindAll();
                        XPCollection<ChurchTax> allChurchTaxes = modelDAOFactory.ChurchTaxDao.FindAll();
                        XPCollection<Municipality> allMunicipalities = modelDAOFactory.MunicipalityDao.FindAll();
                        XPCollection<Currency> allCurrencies = modelDAOFactory.CurrencyDao.FindAll();
                        XPCollection<Swissdec.Message> allMessageDelivered = PayrollService.s().GetAllMessageDelivered(dbaccessor.DataLayer, month);
                        XPCollection<QstTarif> qstTarif = PayrollService.tarif().GetQstTarif();
                        XPCollection<QstAlter> qstAlter = PayrollService.tarif().GetQstAlter();

                        // Rebuilt on every call, so a previous run's dictionary never carries over
                        // into this one.
                        _columnNames = CreateNewColumNameDictionary();

                        // Persons are handled one at a time, in list order. An exception thrown
                        // for one person leaves this ForEach before that person's row is added.
                        lstProcessedPersons.ForEach(delegate (Person p)
                        {
                            PayrollLogger.Info($"Start_PersonalExportData:PersId:{p.Id} Company:{p}");
                            // tempMonth drives the offsets, payslip data, dispatchers, calc list
                            // and date range below. The PersonRc lookup on the next line and the
                            // overtime cost-wage lookup further down use the original month
                            // instead.
                            Month tempMonth = Helper.CheckPayMonthForNewStarters(p.CurrentEmployee, month);
                            PersonRc personRC = bizDAOFactory.GetPersonRcDao().FindPersonRcByPersonAndMonth(month, p);

                            // The row is only created here. It is not part of the table until
                            // AddPersonalExportDataTableRow is called at the end of this delegate.
                            PayrollReportSet.PersonalExportDataTableRow lorrerelLohnRow = lorrerelLohnExportDataTable.NewPersonalExportDataTableRow();
                            #region Thông tin user chung

                            // Missing text values are written as a single space " " rather than
                            // left empty. Other columns fall back to "", "0" or 0, and each column
                            // keeps its own fallback.
                            lorrerelLohnRow[COLUMN_KST_NUM] = p.CurrentEmployee.CostCenter1 == null ? " " : p.CurrentEmployee.CostCenter1.CostCenterNumber;
                            lorrerelLohnRow[COLUMN_KST_NAME] = p.CurrentEmployee.CostCenter1 == null ? " " : p.CurrentEmployee.CostCenter1.Name;
                            lorrerelLohnRow[COLUMN_KST2_NUM] = p.CurrentEmployee.CostCenter2 == null ? " " : p.CurrentEmployee.CostCenter2.CostCenterNumber;
                            lorrerelLohnRow[COLUMN_KST2_NAME] = p.CurrentEmployee.CostCenter2 == null ? " " : p.CurrentEmployee.CostCenter2.Name;
                            lorrerelLohnRow[COLUMN_FIRMA] = p.CurrentEmployee.Company;
                            lorrerelLohnRow[COLUMN_BU] = p.CurrentEmployee.BUnit;
                            lorrerelLohnRow[COLUMN_SP] = p.CurrentEmployee.SalesPoint;
                            lorrerelLohnRow[COLUMN_PERS_NUMMER] = p.CurrentEmployee.PersonNumber;
                            lorrerelLohnRow[COLUMN_PERS_NAME] = p.LastName;
                            lorrerelLohnRow[COLUMN_PERS_VORNAME] = p.FirstName;
                            lorrerelLohnRow[COLUMN_PERS_KURZNAME] = p.ShortName;
                            lorrerelLohnRow[COLUMN_ANGESTELLEN_AHV] = string.IsNullOrEmpty(p.AHVNr) ? " " : p.AHVNr;
                            lorrerelLohnRow[COLUMN_ANGESTELLEN_ISCHLAG] = p.Street == null ? " " : p.Street;
                            lorrerelLohnRow[COLUMN_ANGESTELLEN_ICITY] = p.City == null ? " " : p.City.CityName;
                            lorrerelLohnRow[COLUMN_ANGESTELLEN_PLZ] = p.City == null ? " " : p.City.ZIPCode;
                            lorrerelLohnRow[COLUMN_GEBURTSTAG] = p.Birthday == null ? " " : p.Birthday;
                            // Entry and termination dates fall back to " " when there is no
                            // current employee. The termination date also falls back to " " when
                            // it is not set.
                            lorrerelLohnRow[COLUMN_EINTRITSTAG] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.EntryDate;
                            lorrerelLohnRow[COLUMN_AUSTRITTSTAG] = p.CurrentEmployee == null ? " " : (p.CurrentEmployee.TerminationDate == null ? " " : p.CurrentEmployee.TerminationDate);
                            lorrerelLohnRow[COLUMN_ZUGANGSTAG1] = p.ZugangDate1 == null ? " " : p.ZugangDate1;
                            lorrerelLohnRow[COLUMN_ZUGANGSTAG2] = p.ZugangDate2 == null ? " " : p.ZugangDate2;
                            lorrerelLohnRow[COLUMN_NATIONALITAT] = p.CountryFKZ == null ? " " : p.CountryFKZ;
                            // Gender is stored as the text "1" for SexType.Male and "0" for every
                            // other value.
                            lorrerelLohnRow[COLUMN_GESCHLECHT] = (p.Gender == SexType.Male) ? "1" : "0";
                            lorrerelLohnRow[COLUMN_ZIVILSTAND] = p.GetDefMaritalType.ToString("d");
                            lorrerelLohnRow[COLUMN_NAHERER_ANGABEN] = p.CurrentEmployee.InternalID == null ? " " : p.CurrentEmployee.InternalID;
                            lorrerelLohnRow[COLUMN_NUMMER_QST] = p.CurrentEmployee.QstTarif == null ? " " : p.CurrentEmployee.QstTarif.TarifCode;

                            // Both permit columns depend on the same Permission reference, so the
                            // ID and the description are either both filled or both " ".
                            lorrerelLohnRow[COLUMN_BewilligungsartID] = p.CurrentEmployee.Permission == null ? " " : p.CurrentEmployee.Permission.Id;
                            lorrerelLohnRow[COLUMN_BewilligungsartName] = p.CurrentEmployee.Permission == null ? " " : p.CurrentEmployee.Permission.Description;
                            // The end-date column is always written as a single space; nothing
                            // later in this method overwrites it.
                            lorrerelLohnRow[COLUMN_BIS_DATUM] = " ";
                            lorrerelLohnRow[COLUMN_QSTHAUPTKASSENNR] = (string.IsNullOrEmpty(p.CurrentEmployee.MasterPayNrConfessionalMunicipality)) ? " " : p.CurrentEmployee.MasterPayNrConfessionalMunicipality;
                            lorrerelLohnRow[COLUMN_PERSONLAR_ANREDE] = p.SalutationFormalLetter == null ? " " : p.SalutationFormalLetter;
                            // Bank name and first clearing number come from Bank, while the second
                            // clearing number comes from Bank2. Each column checks its own
                            // reference for null.
                            lorrerelLohnRow[COLUMN_BANKEN] = p.CurrentEmployee == null || p.CurrentEmployee.Bank == null ? " " : p.CurrentEmployee.Bank.Name;
                            lorrerelLohnRow[COLUMN_BankVerbindung] = p.CurrentEmployee == null || p.CurrentEmployee.BankClearingNr1 == null ? " " : p.CurrentEmployee.BankClearingNr1;
                            lorrerelLohnRow[COLUMN_BankVerbindung2] = p.CurrentEmployee == null || p.CurrentEmployee.BankClearingNr2 == null ? " " : p.CurrentEmployee.BankClearingNr2;
                            lorrerelLohnRow[COLUMN_BLZ] = p.CurrentEmployee == null || p.CurrentEmployee.Bank == null ? " " : p.CurrentEmployee.Bank.ClearingNumber;
                            lorrerelLohnRow[COLUMN_BLZ2] = p.CurrentEmployee == null || p.CurrentEmployee.Bank2 == null ? " " : p.CurrentEmployee.Bank2.ClearingNumber;
                            lorrerelLohnRow[COLUMN_NUMMER_KTO] = p.CurrentEmployee == null || p.CurrentEmployee.AccountNumber == null ? " " : p.CurrentEmployee.AccountNumber;
                            lorrerelLohnRow[COLUMN_NUMMER_KTO2] = p.CurrentEmployee == null || p.CurrentEmployee.AccountNumber2 == null ? " " : p.CurrentEmployee.AccountNumber2;
                            lorrerelLohnRow[COLUMN_SENDUNG_D_TEIL] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.SalaryComponent4;
                            lorrerelLohnRow[COLUMN_SENDUNG_F_TEIL] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.SalaryComponent5;
                            lorrerelLohnRow[COLUMN_SENDUNG_I_TEIL] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.SalaryComponent6;
                            // The carry-over alone goes into FERIEN_TAGE. The entitlement column
                            // on the next line adds the yearly entitlement to it, so a carry-over
                            // of 3 days and an entitlement of 25 days gives 28.
                            lorrerelLohnRow[COLUMN_FERIEN_TAENDNIS] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.VacationDayEntitlementCarryOver;
                            lorrerelLohnRow[COLUMN_ANSPRICH_FERIEN] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.VacationDayEntitlementCarryOver + p.CurrentEmployee.VacationDayEntitlement;
                            // The open-vacation column is always written as 0 here, and nothing
                            // later in this method overwrites it.
                            lorrerelLohnRow[COLUMN_WAHR_FERIEN] = 0;
                            // Both the wage-statement number and the church ID also require a
                            // current employee, even though the values are read from the person's
                            // SwissDec objects.
                            lorrerelLohnRow[COLUMN_Lohnausweisnummer] = p.SwissDecTaxCanton == null || p.CurrentEmployee == null ? " " : p.SwissDecTaxCanton.TaxStatementNumber;
                            lorrerelLohnRow[COLUMN_Konfessionsnummer] = (p.SwissDecTaxChurch == null || p.CurrentEmployee == null) ? " " : p.SwissDecTaxChurch.ChurchID;
                            lorrerelLohnRow[COLUMN_SPRACHE] = p.Language == null ? " " : p.Language.Name;
                            lorrerelLohnRow[COLUMN_ISO_SPRACHE] = p.Language == null ? " " : p.Language.Shortname;
                            lorrerelLohnRow[COLUMN_ISO_LAND] = p.Country == null ? " " : p.Country.CountryCode;
                            lorrerelLohnRow[COLUMN_ISO_SPRACHE2] = p.Language == null ? " " : p.Language.Shortname;
                            lorrerelLohnRow[COLUMN_ISO_LAND2] = p.Country == null ? " " : p.Country.CountryCode;
                            // These eight numeric deduction fields fall back to 0 without a
                            // current employee. The _ELTERN columns further down copy the same
                            // properties but fall back to " ".
                            lorrerelLohnRow[COLUMN_D_1_FREIBETRAG] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_FREIBETRAG] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKFreeAmountChfFather;
                            lorrerelLohnRow[COLUMN_D_1_PROZENT] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKPercentFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_PROZENT] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKPercentChfFather;
                            lorrerelLohnRow[COLUMN_D_1_PROZENTFREIBETRAG] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKPercentFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_PROZENTFREIBETRAG] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKPercentChfFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_MAX] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKLimitFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_MAX] = p.CurrentEmployee == null ? 0 : p.CurrentEmployee.WKChfLimitFreeAmountFather;
                            lorrerelLohnRow[COLUMN_AMT] = (p.CurrentEmployee == null || p.CurrentEmployee.SourceTaxOffice == null) ? " " : p.CurrentEmployee.SourceTaxOffice.Amtname;
                            lorrerelLohnRow[COLUMN_NACHNAME] = p.OrigLastName == null ? " " : p.OrigLastName;
                            lorrerelLohnRow[COLUMN_AUFENTHALTSORT] = p.ResidenceCity == null ? " " : p.ResidenceCity;
                            lorrerelLohnRow[COLUMN_AUFENTHALTSPLZ] = p.ResidenceZIP == null ? " " : p.ResidenceZIP;
                            lorrerelLohnRow[COLUMN_AUFENTHALTSORT_ISCHLUSSEL] = p.CityResidence == null ? " " : p.CityResidence.SwissDecCityKey;
                            lorrerelLohnRow[COLUMN_GEBURTSORT] = p.BirthPlace == null ? " " : p.BirthPlace;
                            lorrerelLohnRow[COLUMN_GEBURTSZUSATZ] = p.BirthPlaceAdditions == null ? " " : p.BirthPlaceAdditions;
                            // The birthplace ZIP column is filled from the birthplace city's ZIP
                            // code, with "0" as the fallback when no birthplace city is set.
                            lorrerelLohnRow[COLUMN_GEBURTSPLZ] = p.BirthPlaceCity == null ? "0" : p.BirthPlaceCity.ZIPCode;
                            lorrerelLohnRow[COLUMN_GEBURTSORT_ISCHLUSSEL] = p.BirthPlaceCity == null ? " " : p.BirthPlaceCity.SwissDecCityKey;
                            lorrerelLohnRow[COLUMN_GEBURTSKANTON] = p.BirthPlaceCity == null ? " " : p.BirthPlaceCity.CantonFKZPlz;
                            // The login ID requires both a current employee and a payroll user
                            // information record.
                            lorrerelLohnRow[COLUMN_LOGINID] = p.CurrentEmployee == null || p.CurrentUserInformationPayroll == null ? " " : p.CurrentUserInformationPayroll.LoginID;
                            lorrerelLohnRow[COLUMN_LOHN_AUSWEIS] = "";
                            lorrerelLohnRow[COLUMN_AUSGINABE_CODE] = "";
                            lorrerelLohnRow[COLUMN_VERS_LEIST] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.InsuranceArea;
                            // The student flag is stored as "1" only when Status is
                            // StudentStatus.Yes, and "0" otherwise.
                            lorrerelLohnRow[COLUMN_STUD_NAME] = (p.Status == StudentStatus.Yes ? "1" : "0");
                            // The amount columns start at 0 so that every column holds a value
                            // even when no later step writes it. VE_AUSB, VE_KINDER, VE_LOHN, VE,
                            // AUFWAND_PRIVAT, the BSV and BVG columns, AHV, QST, NBU, the monthly
                            // vacation quota and both dates are overwritten further down. The
                            // others stay at 0 or "".
                            lorrerelLohnRow[COLUMN_OFFEN_BETRAG] = 0;
                            lorrerelLohnRow[COLUMN_AKTION_BETRAG] = 0;
                            lorrerelLohnRow[COLUMN_VE_LOHN_BETRAG] = 0;
                            lorrerelLohnRow[COLUMN_VE_KINDER_KINDER_BETRAG] = 0;
                            lorrerelLohnRow[COLUMN_VE_AUSB_BETRAG] = 0;
                            lorrerelLohnRow[COLUMN_SFAHRTEN_DETAIL] = 0;
                            // The SFAHRTEN column receives the craft ID of p.Crafts, or " " when
                            // no craft is set.
                            lorrerelLohnRow[COLUMN_SFAHRTEN] = (p.Crafts == null ? " " : p.Crafts.CraftID);
                            lorrerelLohnRow[COLUMN_AUFWAND_PRIVAT] = 0;
                            lorrerelLohnRow[COLUMN_FIXKOSTEN] = p.CurrentEmployee.PauschaleFahr == null ? " " : p.CurrentEmployee.PauschaleFahr.Name;
                            lorrerelLohnRow[COLUMN_WEGKOSTENENTSCH_PAUSCH] = 0;
                            lorrerelLohnRow[COLUMN_Anrechnung_A] = 0;
                            lorrerelLohnRow[COLUMN_Anrechnung_B] = 0;
                            lorrerelLohnRow[COLUMN_VE] = 0;
                            lorrerelLohnRow[COLUMN_BSV_ABZUG] = 0;
                            lorrerelLohnRow[COLUMN_BSV_PFLICHTIG] = 0;
                            lorrerelLohnRow[COLUMN_BSV_LOHNTEIL] = 0;
                            lorrerelLohnRow[COLUMN_BSV_LEISTUNG] = 0;
                            lorrerelLohnRow[COLUMN_BVG_PRIMAREINKUNFT] = 0;
                            lorrerelLohnRow[COLUMN_BVG_ZUFALLIGEEINKUNFT] = 0;
                            lorrerelLohnRow[COLUMN_AHV_LOHNSUMME] = 0;
                            lorrerelLohnRow[COLUMN_QST_LOHNSUMME] = 0;
                            lorrerelLohnRow[COLUMN_NBU_TOTAL] = 0;
                            // LOEHNE is read from the employee here and written again, with the
                            // same value, together with the final totals.
                            lorrerelLohnRow[COLUMN_LOEHNE] = p.CurrentEmployee.Loehne;
                            lorrerelLohnRow[COLUMN_FERIEN_KONTINGENT_MONATLICH] = 0.0;
                            lorrerelLohnRow[COLUMN_F_RESTFERIEN] = 0.0;
                            lorrerelLohnRow[COLUMN_DATE_TO] = "";
                            lorrerelLohnRow[COLUMN_DATE_FROM] = "";

                            // These parent columns repeat the values of the D_1 columns above, but
                            // use " " instead of 0 as the fallback.
                            lorrerelLohnRow[COLUMN_D_1_FREIBETRAG_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_FREIBETRAG_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKFreeAmountChfFather;
                            lorrerelLohnRow[COLUMN_D_1_PROZENT_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKPercentFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_PROZENT_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKPercentChfFather;
                            lorrerelLohnRow[COLUMN_D_1_PROZENTFREIBETRAG_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKPercentFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_PROZENTFREIBETRAG_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKPercentChfFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_MAX_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKLimitFreeAmountFather;
                            lorrerelLohnRow[COLUMN_D_1_CHF_MAX_ELTERN] = p.CurrentEmployee == null ? " " : p.CurrentEmployee.WKChfLimitFreeAmountFather;

                            // Builds the filter text from tempMonth's ID plus one, so an ID of 120
                            // gives "[UmonatBis] < '121'". This keeps offset books whose UmonatBis
                            // lies before the following month's ID.
                            string sqlFilter1 = string.Format("[UmonatBis] < '{0}'", tempMonth.Id + 1);
                            CriteriaOperator filter1 = CriteriaOperator.Parse(sqlFilter1);
                            // Each offset book is matched through its FinalyFilter against the
                            // parsed criteria. Only matching books provide the offsets used below
                            // and by both dispatchers.
                            IEnumerable<EmployeeOffsetDataBook> curentEmployeeOffsetDataBooks = p.CurrentEmployee.EmployeeOffsetDataBooks.Where(a => a.FinalyFilter.Match(filter1));
                            IEnumerable<Offset> curentOffsets = curentEmployeeOffsetDataBooks.Select(a => a.Offset);

                            // Takes the first offset in tempMonth's year whose pay type has
                            // Swissdec1PnCode 41. Because of the as-cast, the result is null when
                            // no offset matches or when the first match is not an E30_SalaryData,
                            // and the column then keeps its 0.
                            E30_SalaryData salaryData = curentOffsets.Where(a => a.Year == tempMonth.Year && a.PayType.Swissdec1PnCode.HasValue && a.PayType.Swissdec1PnCode.Value == 41).FirstOrDefault() as E30_SalaryData;
                            if (salaryData != null)
                            {
                                lorrerelLohnRow[COLUMN_VE_AUSB_BETRAG] = salaryData.Amount;
                            }

                            // Same lookup with code 42, cast to M04_Kinderzulage. Only the first
                            // match counts, and its Anzahl is written rather than an amount.
                            M04_Kinderzulage kinderZulagen = curentOffsets.Where(a => a.Year == tempMonth.Year && a.PayType.Swissdec1PnCode.HasValue && a.PayType.Swissdec1PnCode.Value == 42).FirstOrDefault() as M04_Kinderzulage;
                            if (kinderZulagen != null)
                            {
                                lorrerelLohnRow[COLUMN_VE_KINDER_KINDER_BETRAG] = kinderZulagen.Anzahl;
                            }

                            #endregion
                            // Payslip wage income for tempMonth comes grouped by period type, and
                            // Helper.GetPayslipData turns it into the single list that the
                            // dispatchers and the three BSV sums below read.
                            Dictionary<PayslipPeriodType, List<PayslipData>> dic = modelDAOFactory.PayslipDataDao.GetAllWageIncomeGroupedByPeriodType(modelDAOFactory.PayTypeDao, tempMonth, p.CurrentEmployee);
                            List<PayslipData> lstPData = Helper.GetPayslipData(dic);
                            decimal totalContribution = 0.0m;

                            #region Steuertage

                            // The VE_LOHN_BETRAG placeholder is replaced by the source-tax invoice
                            // value that PayrollService computes for the person.
                            lorrerelLohnRow[COLUMN_VE_LOHN_BETRAG] = PayrollService.ds().GetSourceTaxInvoiceReal(dbaccessor.DataLayer, p);

                            #endregion
                            #region Compute VE, Sozialabzüge

                            // The cost-wage record is read inside the dispatcher's using block,
                            // after CompleteSurePayroll has run. VarCosts falls back to 0 when the
                            // record or its value is null.
                            using (OffsetDispatcher dispatcher = new OffsetDispatcher(modelDAOFactory, bizDAOFactory, tempMonth, p.CurrentEmployee, lstPData, OffsetExpansionContext.s().GetPersonExpander(p.CurrentEmployee), curentOffsets))
                            {
                                dispatcher.CompleteSurePayroll();
                                EmployeeCostWage employeeCostWage = bizDAOFactory.EmployeeCostWageDao.Find(p.CurrentEmployee, tempMonth);
                                lorrerelLohnRow[COLUMN_VE] = employeeCostWage?.VarCosts ?? 0m;
                            }
                            #endregion
                            #region Missing Attendance

                            // A child accessor with its own model and business DAO factories is
                            // opened for this lookup. The three using blocks dispose them in
                            // reverse order of creation.
                            using (IDBAccessor db = dbaccessor.DataLayer.GetIDBAccessor(DB.ContextType.Default).CreateChildAccessor())
                            {
                                using (Payroll.DB.ModelDaoFactory daoFactory = Payroll.DB.ModelDaoFactory.GetFactory(db.ModelDataLayer))
                                {
                                    using (PayrollDAOFactory bizDAOFactory1 = PayrollDAOFactory.GetFactory(db.DataLayer))
                                    {
                                        // This cost-wage lookup uses the original month, not
                                        // tempMonth, so for a new starter whose tempMonth differs
                                        // it can read a different record than the VE lookup above.
                                        EmployeeCostWage euc = bizDAOFactory1.EmployeeCostWageDao.Find(p.CurrentEmployee, month);
                                        // The as-cast gives null when the lookup does not return a
                                        // PayType, and the overtime amount then becomes 0.
                                        var payType = daoFactory.PayTypeDao.FindPayTypeByOldPaymentCategory(db, (int)PaymentCategory.OT_100) as PayType;

                                        double amount = euc?.BSVIncomeSum ?? 0;

                                        // The overtime value is the pay type's percent of the BSV
                                        // income sum. For example, a percent of 125 and a sum of
                                        // 4000 give 125 * 4000 / 100 = 5000. Without a pay type,
                                        // the result is 0.
                                        decimal monthOvertime = (payType == null || !payType.IsNotNull()) ? 0 : payType.Percent * Convert.ToDecimal(amount) / 100;
                                        lorrerelLohnRow[COLUMN_AUFWAND_PRIVAT] = monthOvertime;
                                    }
                                }
                            }
                            #endregion
                            #region lohn
                            // A second dispatcher is built from the same inputs as the first one,
                            // and its EmpNBU result becomes the NBU_TOTAL value written near the
                            // end.
                            totalContribution = 0;

                            using (OffsetDispatcher oddispatcher = new OffsetDispatcher(modelDAOFactory, bizDAOFactory, tempMonth, p.CurrentEmployee, lstPData, OffsetExpansionContext.s().GetPersonExpander(p.CurrentEmployee), curentOffsets))
                            {
                                //Calculate EmplyerqNBU
                                totalContribution = oddispatcher.EmpNBU();
                            }


                            #endregion
                            #region Sozialas1

                            // The same tmp variable is captured by the three anonymous delegates
                            // below and reset to 0 before each pass. Each pass has to start from 0
                            // so that it does not add to the previous total.
                            decimal tmp = 0;
                            lstPData.ForEach(
                              delegate (PayslipData item)
                              {
                                  // This pass sums OffsetValueD6 over items flagged for the BSV
                                  // calculation base. A null flag counts as not flagged.
                                  if (item.IncludesInBSVCalculationBase.HasValue && item.IncludesInBSVCalculationBase == true)
                                  {
                                      tmp = tmp + item.OffsetValueD6;
                                  }
                              });
                            lorrerelLohnRow[COLUMN_BSV_ABZUG] = tmp;
                            #endregion
                            tmp = 0;
                            lstPData.ForEach(
                              delegate (PayslipData item)
                              {
                                  // Items count here when either the BSV flag or the ALV flag is
                                  // true, and this pass adds OffsetValueD4. For example, items
                                  // with D4 values of 1000 (BSV only) and 200 (ALV only) give
                                  // 1200.
                                  if ((item.IncludesInBSVCalculationBase.HasValue && item.IncludesInBSVCalculationBase == true) || (item.IncludesInCalculationALV.HasValue && item.IncludesInCalculationALV == true))
                                  {
                                      tmp = tmp + item.OffsetValueD4;
                                  }
                              });
                            lorrerelLohnRow[COLUMN_BSV_PFLICHTIG] = tmp;

                            #region Sozialas

                            tmp = 0;
                            lstPData.ForEach(
                              delegate (PayslipData item)
                              {
                                  // Besides the BSV flag, this pass also requires a positive
                                  // pay-type percent and a positive credit value before it adds
                                  // OffsetValueD5.
                                  if (item.IncludesInBSVCalculationBase.HasValue && item.IncludesInBSVCalculationBase == true && item.PayType.Percent > 0 && item.CreditValue > 0)
                                  {
                                      tmp = tmp + item.OffsetValueD5;
                                  }
                              });
                            lorrerelLohnRow[COLUMN_BSV_LOHNTEIL] = tmp;
                            #endregion

                            #region Lohn + arbeitebuchel steigenden Löhnen

                            // The calc list is requested for the Month record that MonthDao finds
                            // by tempMonth's year and month number. That record's ID is passed
                            // together with the fixed arguments 1 and true.
                            List<CalcListData> lstCalcListData = PayrollAdminBIZ.PayrollService.ds().GetCalcListData(dbaccessor.DataLayer, p, bizDAOFactory.MonthDao.Find(tempMonth.Year, tempMonth.MonthNr).Id, 1, true);

                            // Because of the IndexOf(x) == 0 test, only the first entry of the
                            // list can contribute. If that entry counts toward AHV and its sum is
                            // 5000, the result is 5000. If it does not count toward AHV, the
                            // result is 0 and the fallback below is used.
                            double tmpAHVLohnsummeLohnart = lstCalcListData.Where(x => x.PayType.IncludesInAHVCalc == true && lstCalcListData.IndexOf(x) == 0).Sum(x => x.OffsetDataSum); ;

                            double tmpAHVLohnsummeZuverdienst = 0;
                            double tmpAHVLohnsummeAusserordentlich = 0;
                            // The two extra sums are taken only when the first-entry sum is
                            // exactly 0. Otherwise they stay 0 and add nothing to the AHV total.
                            if (tmpAHVLohnsummeLohnart == 0)
                            {
                                // Each fallback sum adds the OffsetDataSum of AHV-relevant entries
                                // whose ID equals the given fixed value.
                                tmpAHVLohnsummeZuverdienst = lstCalcListData.Where(x => x.PayType.IncludesInAHVCalc == true && x.ID == 248841).Sum(x => x.OffsetDataSum);
                                tmpAHVLohnsummeAusserordentlich = lstCalcListData.Where(x => x.PayType.IncludesInAHVCalc == true && x.ID == 248830).Sum(x => x.OffsetDataSum);
                            }

                            // The AHV wage total is the first-entry sum plus both fallback sums.
                            // Because the fallbacks only run when the first sum is 0, the total is
                            // either that first sum or the sum of the fallbacks.
                            double tmpAHVLohnsumme = tmpAHVLohnsummeLohnart + tmpAHVLohnsummeZuverdienst + tmpAHVLohnsummeAusserordentlich;

                            double tmpQSTTotalLoehne = 0;

                            // Adds up every calc-list entry whose pay type is flagged for
                            // supplementary BVG income. This value fills BVG_ZUFALEINKOM and also
                            // goes into pdLohn1.
                            double tmpBVGErganzendeEinkommen = lstCalcListData.Where(x => x.PayType.IncludesInBVGCalcErgaenzendeEink == true).Sum(x => x.OffsetDataSum);
                            // pdLohn1 is the value written to the BVG primary income column at the
                            // end.
                            double pdLohn1 = tmpAHVLohnsumme + tmpQSTTotalLoehne + tmpBVGErganzendeEinkommen;
                            #endregion

                            #region ORDER_NR

                            // The business unit's order number is read with a parameterized scalar
                            // query on its ID, which is passed as text. Only rows whose
                            // last_update_username is not null are considered.
                            string sSelect1 = @"(SELECT order_nr
                                            FROM t05_standort_vorlage
                                            where not last_update_username is null " +
                                            " and t05_standort_vorlage_oid = @oid)";
                            var command1 = dbaccessor.DataLayer.GetCommand(sSelect1, CommandType.Text);
                            command1.Parameters.Add(new SqlParameter("@oid", p.CurrentEmployee.BUnit.Id.ToString()));
                            object order_nr1 = dbaccessor.DataLayer.ExecuteScalar(command1);

                            // A null result is stored as DBNull.Value, because a DataRow column
                            // stores a missing value as DBNull.
                            lorrerelLohnRow[COLUMN_ORDER_NUMBER] = (order_nr1 == null) ? DBNull.Value : order_nr1;
                            #endregion

                            #region Vorgang
                            // The remarks for the same business unit are read with a second query
                            // that uses the same filter and parameter as the order-number query.
                            string sSelect = @"(SELECT BEMERKUNGEN
                          FROM T05_STANDORT_VORLAGE
                          where not last_update_username is null " +
                                        " and t05_standort_vorlage_oid = @oid)";
                            var command = dbaccessor.DataLayer.GetCommand(sSelect, CommandType.Text);
                            command.Parameters.Add(new SqlParameter("@oid", p.CurrentEmployee.BUnit.Id.ToString()));
                            object BEMERKUNGEN = dbaccessor.DataLayer.ExecuteScalar(command);

                            lorrerelLohnRow[COLUMN_VORGANG_NAME] = (BEMERKUNGEN == null) ? DBNull.Value : BEMERKUNGEN;
                            #endregion
                            #region Logic calcul QST-andere-Zahlung2
                            // Local function that sums OffsetValue over PayslipData inside a
                            // transaction on the model connection. The criteria require the
                            // IncludesInQSTCalculationBase flag, PayType.From of at least '0', a
                            // PayTypeNr equal to one of the given numbers, and an offset category
                            // equal to the first category of D8, D1, D3, D4 or V2.
                            double calculateSum(string[] payTypeNrs)
                            {
                                return modelDAOFactory.Connection.Transaction(delegate
                                {
                                    // Each of the five category lookups must return at least one
                                    // category. FirstOrDefault yields null on an empty collection,
                                    // and reading ID from that null throws inside the transaction.
                                    ICollection<OffsetCategory> offsetCategoriesOffsetCategoryD8 = Helper.HelperMethod.getOffsetCategories(modelDAOFactory, OffsetCategory.CATEGORY_D8);
                                    ICollection<OffsetCategory> offsetCategoriesOffsetCategoryD1 =  Helper.HelperMethod.getOffsetCategories(modelDAOFactory, OffsetCategory.CATEGORY_D1);
                                    ICollection<OffsetCategory> offsetCategoriesOffsetCategoryD3 =  Helper.HelperMethod.getOffsetCategories(modelDAOFactory, OffsetCategory.CATEGORY_D3);
                                    ICollection<OffsetCategory> offsetCategoriesOffsetCategoryD4 =  Helper.HelperMethod.getOffsetCategories(modelDAOFactory, OffsetCategory.CATEGORY_D4);
                                    ICollection<OffsetCategory> offsetCategoriesOffsetCategoryV2 =  Helper.HelperMethod.getOffsetCategories(modelDAOFactory, OffsetCategory.CATEGORY_V2);

                                    CriteriaOperatorCollection opColl = new CriteriaOperatorCollection();
                                    opColl.Add(CriteriaOperator.Parse("[PayType.From] >= '0'"));
                                    CriteriaOperatorCollection nrColl = new CriteriaOperatorCollection();
                                    // The pay-type numbers are joined with OR, so an offset
                                    // matches when its number equals any one of them. An empty
                                    // array gives an empty OR group.
                                    foreach (var nr in payTypeNrs)
                                    {
                                        nrColl.Add(CriteriaOperator.Parse($"[PayType.PayTypeNr] = '{nr}'"));
                                    }
                                    opColl.Add(CriteriaOperator.Or(nrColl));
                                    opColl.Add(CriteriaOperator.Parse($"[PayType.OffsetCategory] = '{offsetCategoriesOffsetCategoryD8.FirstOrDefault<OffsetCategory>().ID.ToString()}'" +
                                           $" or [PayType.OffsetCategory] = '{offsetCategoriesOffsetCategoryD1.FirstOrDefault<OffsetCategory>().ID.ToString()}'" +
                                           $" or [PayType.OffsetCategory] = '{offsetCategoriesOffsetCategoryD3.FirstOrDefault<OffsetCategory>().ID.ToString()}'" +
                                           $" or [PayType.OffsetCategory] = '{offsetCategoriesOffsetCategoryD4.FirstOrDefault<OffsetCategory>().ID.ToString()}'" +
                                           $" or [PayType.OffsetCategory] = '{offsetCategoriesOffsetCategoryV2.FirstOrDefault<OffsetCategory>().ID.ToString()}'"));
                                    return Convert.ToDouble
                                    (
                                        modelDAOFactory.PayslipDataDao.DbAccessor.PersitentLayerDb.EvaluateAggregateFunction
                                        (
                                            PayslipData._SortingData.TypeInfo.FullName,
                                            "Sum([OffsetValue])",
                                            CriteriaOperator.Parse($"[PayType.IncludesInQSTCalculationBase] = '{true}'"),
                                            CriteriaOperator.And(opColl)
                                        )
                                    );
                                });
                            }

                            // The QST wage total is the sum for these six pay-type numbers.
                            var totalQST = calculateSum(new string[] { "8102", "8103", "8104", "4102", "4103", "4106" });

                            #endregion

                            // These assignments replace the placeholders written earlier with the
                            // totals computed above.
                            lorrerelLohnRow[COLUMN_AHV_LOHNSUMME] = tmpAHVLohnsumme;
                            lorrerelLohnRow[COLUMN_QST_LOHNSUMME] = totalQST;
                            lorrerelLohnRow[COLUMN_NBU_TOTAL] = totalContribution;
                            lorrerelLohnRow[COLUMN_BVG_ZUFALLIGEEINKUNFT] = tmpBVGErganzendeEinkommen;
                            lorrerelLohnRow[COLUMN_LOEHNE] = p.CurrentEmployee.Loehne;
                            lorrerelLohnRow[COLUMN_BVG_PRIMAREINKUNFT] = pdLohn1;
                            // The monthly vacation quota is the holiday count for the original
                            // month, computed from the employee's own definition.
                            lorrerelLohnRow[COLUMN_FERIEN_KONTINGENT_MONATLICH] = month.GetHolidaysCountOfMonthByDefinition(p.CurrentEmployee, month);
                            // The date range covers tempMonth, so for a new starter it can differ
                            // from the month passed in.
                            lorrerelLohnRow[COLUMN_DATE_TO] = bizDAOFactory.MonthDao.GetLastDay(tempMonth);
                            lorrerelLohnRow[COLUMN_DATE_FROM] = bizDAOFactory.MonthDao.GetFirstDay(tempMonth);

                            PayrollLogger.Info($"Finished_PersonalExportData:PersId:{p.Id} Company:{p}");
                            // The row is added only here, after every column has its final value.
                            lorrerelLohnExportDataTable.AddPersonalExportDataTableRow(lorrerelLohnRow);
                        });
                    }
                }

            });

            // The table holds one row for each person in the list, in list order.
            return lorrerelLohnExportDataTable;
        }
        #endregion
    }
}
