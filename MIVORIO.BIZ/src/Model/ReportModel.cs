using Commons;
using Commons.API.i18n;
using Newtonsoft.Json;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;
using System.Linq;
using System;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Mdo of sal_Report as Model.
    /// </summary>
    public class ReportModel : I18nComment, I18nReportname
    {
        #region Fields

        private int _key;

        #endregion Fields

        #region Properties

        public List<SubReportModel> SubReports { get; set; } = new List<SubReportModel>();

        #endregion Properties

        #region Constructors

        public ReportModel()
        {
        }

        /// <summary>
        /// Builds an editable copy of a template. The copy gets a new GUID for both Id and
        /// FileName, the current user and time as modifier, Orginalreport 0, and each name with the
        /// localized copy suffix appended. KeyReport is not copied, so it stays 0. This needs a
        /// logged-in session.
        /// </summary>
        public ReportModel(ReportModel source)
        {
            if (source == null)
            {
                return;
            }

            var newId = Guid.NewGuid();
            //Bei neuen Vorlagen generieren wir den Dateinamen gleich wie die Reportid.
            //Es macht einfach mehr Sinn. 
            //Bei älteren wird dies später generiert -> Reportid=Dateinamen
            FileName = newId.ToString();
            Id = newId.ToString();
            FkReportCategory = source.FkReportCategory;
            FkReportSubCategory = source.FkReportSubCategory;
            FkSprache = source.FkSprache;
            Modified = DateTime.Now;
            ReportFileMIVORIO = source.ReportFileMIVORIO;
            ReportDataSource = source.ReportDataSource;
            ModifiedFrom = SessionManager.Current.LoggedInUser.Id;
            Reportversion = source.Reportversion;
            // Each name slot gets the suffix in its own language: 0 de, 1 fr, 2 it, 3 en.
            Reportname0 = source.Reportname0.SecureTrim() +
                          Resources.ResourceManager.GetString("ReportModel_Kopie", CultureInfoProvider.CultureInfoByLanguage(Language.de));
            Reportname1 = source.Reportname1.SecureTrim() +
                          Resources.ResourceManager.GetString("ReportModel_Kopie", CultureInfoProvider.CultureInfoByLanguage(Language.fr));
            Reportname2 = source.Reportname2.SecureTrim() +
                          Resources.ResourceManager.GetString("ReportModel_Kopie", CultureInfoProvider.CultureInfoByLanguage(Language.it));
            Reportname3 = source.Reportname3.SecureTrim() +
                          Resources.ResourceManager.GetString("ReportModel_Kopie", CultureInfoProvider.CultureInfoByLanguage(Language.en));
            Comment0 = source.Comment0.SecureTrim();
            Comment1 = source.Comment1.SecureTrim();
            Comment2 = source.Comment2.SecureTrim();
            Comment3 = source.Comment3.SecureTrim();
            Sortorder = source.Sortorder;
            Orginalreport = 0;
            DBVersion = source.DBVersion;
            AppVersion = source.AppVersion;
            Enabled = source.Enabled;
            FavoritId = source.FavoritId;
            // Sub-reports are copied one by one, so the copy does not share the list with the
            // source. KeyMasterReport still points to the source report until KeyReport is set.
            var cloneList = source.SubReports.Select(subreport => new SubReportModel(subreport)).ToList();
            SubReports = cloneList;
        }

        #endregion Constructors

        #region Properties

        #region Auto Properties

        /// <summary>
        /// Key des 'Reports'
        /// <see cref="Mdo.sal_report.SalReportId" />
        /// </summary>
        [JsonIgnore]//changed to ignore cause a circle reference in the json (Report->SubReport->Report->SubReport->Report->...)
        public int KeyReport
        {
            // Setting the key pushes it into every sub-report already in the list. Sub-reports
            // added later do not get the key.
            get => _key;
            set
            {
                _key = value;
                foreach (var subReport in SubReports)
                {
                    subReport.KeyMasterReport = _key;
                }
            }
        }

        /// <summary>
        ///     Determins whether the report is a ListAndLabelReport
        /// </summary>
        public bool IsListAndLabelReport()
        {
            // Data sources at or above the List & Label threshold count as List & Label. With the other
            // two checks, the ranges are below the V2 threshold, from V2 up to but not including
            // List & Label, and from List & Label upwards. Every value matches exactly one of the three.
            return Convert.ToInt32(ReportDataSource) >= ReportDao.ListAndLabelsReports_Threshold;
            
        }

        /// <summary>
        ///     Determins whether the report is a Legacy
        /// </summary>
        public bool IsLegacyReport()
        {
            return Convert.ToInt32(ReportDataSource) < ReportDao.V2Reports_Threshold;
        }

        /// <summary>
        ///     Determins whether the report is a Swissdec Report
        /// </summary>
        public bool IsSwissdecReport()
        {
            return Convert.ToInt32(ReportDataSource) >= ReportDao.V2Reports_Threshold && Convert.ToInt32(ReportDataSource) < ReportDao.ListAndLabelsReports_Threshold;
        }

        /// <summary>
        /// Tag um auf Kategorie-Namen zu binden
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Tag um auf SubKategorie-Namen zu binden
        /// </summary>
        public string SubCategory { get; set; }

        /// <summary>
        /// Key der 'Reportsubcategory'
        /// <see cref="Mdo.sal_reportsubcategory.SalReportsubcategoryId" />
        /// </summary>
        public int? FkReportSubCategory { get; set; }

        /// <summary>
        /// Key der 'Reportcategory'
        /// <see cref="Mdo.sal_repcategory.SalRepcategoryId" />
        /// </summary>
        public int? FkReportCategory { get; set; }

        /// <summary>
        /// Fremdschlüssel bezogen auf die 'langcode' der Sprache
        /// <see cref="Mdo.base_language.langcode" />
        /// </summary>
        public int FkSprache { get; set; }

        /// <summary>
        /// Filename ohne Pfad und Extension
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Datum der letzten Überarbeitung der Vorlage
        /// </summary>
        public DateTime Modified { get; set; }

        /// <summary>
        /// Vorlagendatei für den Report
        /// </summary>
        public byte[] ReportFileMIVORIO { get; set; }

        /// <summary>
        /// Angabe der gruppierten Report-Daten. Bspw.: Legacy=Reporte mit Datenquelle bis zur Version 1
        /// LL=Reporte mit Datenquelle 2 von der Version 2. SD=Reporte mit Datenquelle swissdec
        /// </summary>
        public ReportDataType ReportDataSource { get; set; }

        /// <summary>
        /// Cloud UserId des Modifizierers
        /// </summary>
        public int? ModifiedFrom { get; set; }

        /// <summary>
        /// Versionsnummer des Reports
        /// </summary>
        public int? Reportversion { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Reportname0 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Reportname1 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Reportname2 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Reportname3 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Comment0 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Comment1 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Comment2 { get; set; }

        /// <summary>
        /// Multilangual
        /// </summary>
        public string Comment3 { get; set; }

        /// <summary>
        /// Sortierung in der Liste
        /// </summary>
        [JsonIgnore]
        public int? Sortorder { get; set; }

        /// <summary>
        /// Original mitgeliferte Vorlage?
        /// 1= Vorlage ist original von MIVORIO
        /// 0=Vorlage ist nicht original oder hat bereits registrierten Schlüssel
        /// Diese Vorlage wird bspw. in den Usernamen von MIVORIO kopiert und am Ende des Usernamens wird 'Copy' angehängt
        /// und kann frei verwendet werden.
        /// </summary>
        public int Orginalreport { get; set; }

        /// <summary>
        /// Eindeutige GUID des Reports. Jeder erstellte Report bekommt automatisch einen neue GUID zugewiesen
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Versionsnummer des Reports, z.B. 2.3.0.0
        /// </summary>
        public string AppVersion { get; set; }

        /// <summary>
        /// Interne Versionsnr. Falls die Reportstruktur geändert wird (Felder rausnehmen, im API anders benutzen), wird diese nummer vergrößert
        /// </summary>
        public double DBVersion { get; set; }

        /// <summary>
        /// Besagt ob es sich um ein aktiven oder deaktivierten Report handelt
        /// </summary>
        public bool Enabled { get; set; }

        public Guid FavoritId { get; set; }

        #endregion Auto Properties

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            return $"ReportModel[key:{KeyReport}, Parent Category:'{FkReportCategory}', Name:'{Id}']";
        }

        #endregion Methods
    }

    public class SubReportModel
    {
        public SubReportModel()
        {
        }

        /// <summary>
        /// The source must be non-null. KeyReport and KeyMasterReport are copied as they are. The
        /// copy suffix follows the current UI culture, not one fixed language.
        /// </summary>
        public SubReportModel(SubReportModel source)
        {
            KeyReport = source.KeyReport;
            KeyMasterReport = source.KeyMasterReport;
            ReportName = source.ReportName + Resources.ReportModel_Kopie;
            ReportFile = source.ReportFile;
        }

        public int KeyReport { get; set; }
        public int KeyMasterReport { get; set; }
        public byte[] ReportFile { get; set; }
        public String ReportName { get; set; }
    }
}
