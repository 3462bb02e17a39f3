/*
 * Converts a ReportModel to and from an XML tree whose root is ReportContainer. The root holds a
 * Felder element with one child per report field and, when sub-reports exist, a nested SubReports
 * element. ToXml writes the numbers and enum values as text and turns the report and sub-report
 * file bytes into strings with Commons.Helper.ByteArrayToString. It also stamps the database and
 * application version read from _versionDao. FromXml reads the first Felder element back into a
 * new ReportModel and HTML-decodes the names and comments. It marks the result as modified now by
 * the user in SessionManager.Current, so it needs a logged-in session.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using Commons;
using Commons.API.Model;
using NLog;
using Payroll.Serializers;
using Payroll.Serializers.Xml;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Converters
{
    public class XmlReportConverter : XmlConverterBase<ReportModel>
    {
        #region constants Attribute

        private const string Category_Attribute = "fk_reportcategory";

        private const string SubCategory_Attribute = "fk_reportsubcategory";

        private const string Sort_Attribute = "sortorder";

        private const string Filename_Attribute = "file_name";

        private const string Reportname_Attribute0 = "reportname0";

        private const string Reportname_Attribute1 = "reportname1";

        private const string Reportname_Attribute2 = "reportname2";

        private const string Reportname_Attribute3 = "reportname3";

        private const string Id_Attribute = "id";

        private const string Comment_Attribute0 = "comment0";

        private const string Comment_Attribute1 = "comment1";

        private const string Comment_Attribute2 = "comment2";

        private const string Comment_Attribute3 = "comment3";

        private const string ReportType_Attribute = "reportDataSource";

        private const string File_Attribute = "report_fileMIVORIO";

        private const string Language_Attribute = "language";

        private const string DBVersion_Attribute = "DBVersion";

        private const string AppVersion_Attribute = "AppVersion";

        private const string SubReport_Name_Attribute = "name";

        private const string SubReport_File_Attribute = "report_file";

        #endregion

        /// <summary>
        /// Created once per converter instance; ToXml reads its DatabaseVersion and
        /// ApplicationVersion on every call, so the exported versions are those current at export
        /// time.
        /// </summary>
        private readonly Version _versionDao = new Version();

        #region Public methods

        public override XMLEntryBase ToXml(ReportModel model)
        {
            var report = new XMLEntry("ReportContainer");

            var values = new XMLEntry("Felder");
            report.AddChild(values);
            // A report without file bytes still gets its report_fileMIVORIO element, with empty
            // text.
            var content = model.ReportFileMIVORIO != null
                ? Commons.Helper.ByteArrayToString(model.ReportFileMIVORIO)
                : String.Empty;

            // FromXml looks each value up by the same constant names, so a name changed on one
            // side must be changed on the other.
            values.AddChildren(new List<XMLEntryBase>
            {
                new XMLValueEntry(Category_Attribute, Convert.ToString(model.FkReportCategory)),
                new XMLValueEntry(SubCategory_Attribute, Convert.ToString(model.FkReportSubCategory)),
                new XMLValueEntry(Sort_Attribute, Convert.ToString(model.Sortorder)),
                new XMLValueEntry(Filename_Attribute, model.FileName),
                new XMLValueEntry(Reportname_Attribute0, model.Reportname0),
                new XMLValueEntry(Reportname_Attribute1, model.Reportname1),
                new XMLValueEntry(Reportname_Attribute2, model.Reportname2),
                new XMLValueEntry(Reportname_Attribute3, model.Reportname3),
                new XMLValueEntry(Id_Attribute, model.Id),
                new XMLValueEntry(Comment_Attribute0, model.Comment0),
                new XMLValueEntry(Comment_Attribute1, model.Comment1),
                new XMLValueEntry(Comment_Attribute2, model.Comment2),
                new XMLValueEntry(Comment_Attribute3, model.Comment3),
                new XMLValueEntry(ReportType_Attribute, Convert.ToString((int) model.ReportDataSource)),
                new XMLValueEntryNoEscape(File_Attribute, content),
                new XMLValueEntry(Language_Attribute, Convert.ToString(model.FkSprache)),
                new XMLValueEntry(DBVersion_Attribute,
                    _versionDao.DatabaseVersion.HasValue
                        ? _versionDao.DatabaseVersion.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        : "N/A"),
                new XMLValueEntry(AppVersion_Attribute, Convert.ToString(_versionDao.ApplicationVersion))
            });

            // Without sub-reports no SubReports element is written at all.
            if (model.SubReports.Count <= 0) return report;
            
            var subreports = new XMLEntry("SubReports");
            // SubReports is nested under Felder, not under the root, which is why FromXml searches
            // "SubReports/SubReport" relative to the Felder node.
            values.AddChild(subreports);

            foreach (var subreport in model.SubReports)
            {
                // Each sub-report becomes one SubReport element holding its name and its file as a
                // string, empty when the file is null.
                subreports.AddChild(new XMLEntry("SubReport").AddChildren(new List<XMLEntryBase>
                {
                    new XMLValueEntry(SubReport_Name_Attribute, subreport.ReportName),
                    new XMLValueEntryNoEscape(SubReport_File_Attribute,
                        subreport.ReportFile != null
                            ? Commons.Helper.ByteArrayToString(subreport.ReportFile)
                            : String.Empty)
                }));
            }

            return report;
        }

        public override ReportModel FromXml(XmlDocument xmlDoc)
        {
            // The absolute path requires ReportContainer to be the document element; a document
            // without Felder there is rejected with the resource message.
            var valuesNodes = xmlDoc.SelectNodes("/ReportContainer/Felder");
            if (valuesNodes == null || valuesNodes.Count == 0)
            {
                throw new Exception(Resources.XmlReportConverter_FromXml_Datei_fehlerhaft_oder_hat_keine_Daten);
            }

            // Only the first Felder element is read, and any further ones are ignored.
            var values = valuesNodes.Item(0);

            // The file name falls back to null; it also decides Orginalreport below.
            var reportFile = ExtractValueFomNode(values, Filename_Attribute, (string) null,
                value => { return value; });

            // The four report names fall back to an empty string, while the four comments below
            // fall back to null.
            string reportname0 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Reportname_Attribute0, string.Empty,
                    value => { return value; }));
            string reportname1 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Reportname_Attribute1, string.Empty,
                    value => { return value; }));
            string reportname2 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Reportname_Attribute2, string.Empty,
                    value => { return value; }));
            string reportname3 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Reportname_Attribute3, string.Empty,
                    value => { return value; }));
            string comment0 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Comment_Attribute0, (string) null,
                    value => { return value; }));
            string comment1 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Comment_Attribute1, (string) null,
                    value => { return value; }));
            string comment2 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Comment_Attribute2, (string) null,
                    value => { return value; }));
            string comment3 =
                HttpUtility.HtmlDecode(ExtractValueFomNode(values, Comment_Attribute3, (string) null,
                    value => { return value; }));

            // Fallbacks when a value is absent: ReportDataSource None, no category or subcategory,
            // sort order 0 and language 1. Modified is taken in UTC, and ModifiedFrom needs a
            // logged-in user or the property chain fails. Orginalreport is 0 for a blank or
            // whitespace-only file name and 1 otherwise; for example, file_name "x.rpt" gives 1.
            var report = new ReportModel
            {
                Reportname0 = reportname0,
                Reportname1 = reportname1,
                Reportname2 = reportname2,
                Reportname3 = reportname3,
                Comment0 = comment0,
                Comment1 = comment1,
                Comment2 = comment2,
                Comment3 = comment3,
                ReportDataSource = ExtractValueFomNode(values, ReportType_Attribute, ReportDataType.None,
                    value => { return (ReportDataType) Convert.ToInt32(value); }),
                ReportFileMIVORIO = ExtractValueFomNode(values, File_Attribute, (byte[]) null,
                    Commons.Helper.StringToByteArray),
                FkReportCategory = ExtractValueFomNode(values, Category_Attribute, (int?) null,
                    value => { return Convert.ToInt32(value); }),
                FkReportSubCategory = ExtractValueFomNode(values, SubCategory_Attribute, (int?) null,
                    value => { return Convert.ToInt32(value); }),
                Sortorder = ExtractValueFomNode(values, Sort_Attribute, (int?) 0,
                    value => { return Convert.ToInt32(value); }),
                Modified = DateTime.UtcNow,
                ModifiedFrom = SessionManager.Current.LoggedInUser.User.Id,
                FkSprache = ExtractValueFomNode(values, Language_Attribute, 1, Convert.ToInt32),
                FileName = reportFile,
                Id = ExtractValueFomNode(values, Id_Attribute, (string) null,
                    value => { return value; }),
                DBVersion = ExtractValueFomNode(values, DBVersion_Attribute, 0.0,
                    val => Convert.ToDouble(val, System.Globalization.CultureInfo.InvariantCulture)),
                AppVersion = ExtractValueFomNode(values, AppVersion_Attribute, (string) null,
                    value => { return value; }),
                Orginalreport = (string.IsNullOrWhiteSpace(reportFile) ? 0 : 1),
            };

            // Searched relative to the chosen Felder node, matching where ToXml places them;
            // sub-reports without a name get an empty string and those without a file get null
            // bytes.
            var subreports = values.SelectNodes("SubReports/SubReport");
            foreach (XmlNode subreportnode in subreports)
            {
                var subreport = new SubReportModel
                {
                    ReportName = ExtractValueFomNode(subreportnode, SubReport_Name_Attribute, string.Empty,
                        value => { return value; }),
                    ReportFile = ExtractValueFomNode(subreportnode, SubReport_File_Attribute, (byte[]) null,
                        Commons.Helper.StringToByteArray)
                };
                report.SubReports.Add(subreport);
            }

            return report;
        }

        #endregion

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
