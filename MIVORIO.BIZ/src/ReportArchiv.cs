/*
 * Moves report definitions between zip archives and the database. Export writes each report as an
 * XML entry under its file name, plus a Version.xml entry that holds the archive version. Import
 * reads every entry back: Version.xml becomes a version and all other entries become ReportModel
 * objects. CheckVersionAndImportIfNeeded is the only path into the import. It reads the archive
 * version first and re-imports only when that version is newer than the stored one or none is
 * stored, removing duplicate subreports before saving. The id and language of each report are both
 * derived from a culture suffix in its entry name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Commons;
using Commons.API.i18n;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using ICSharpCode.SharpZipLib.Zip;
using NLog;
using MIVORIO.BIZ.Converters;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class ReportArchiv
    {
        /// <summary>
        /// Reserved entry name for the version document; every other file entry in an archive is
        /// treated as a report.
        /// </summary>
        private const string BasicReportFile = "Version.xml";
        /// <summary>
        /// Number of characters ExtractName cuts off the end of a report entry name:
        /// "Lohn_de-ch.xml" loses the 10 characters of "_de-ch.xml" and leaves "Lohn".
        /// </summary>
        private const int ExtensionLenght = 10;

        private readonly ReportDao _reportDao = new ReportDao();
        /// <summary>
        /// Reads and stores the database's report version through ReportVersion, which the import
        /// compares against and then overwrites.
        /// </summary>
        private readonly Version _versionDao = new Version();

        private readonly XmlVersionConverter _xmlVersionConverter = new XmlVersionConverter();
        private readonly XmlReportConverter _xmlReportConverter = new XmlReportConverter();

        public void ExportReport(ReportModel model, ZipOutputStream outputZip)
        {
            var fileName = model.FileName;
            
            // The entry name is the model's FileName. It must contain a supported culture name for
            // HandleReport to read it back, because ExtractName throws otherwise.
            ZipEntry entry = new ZipEntry(fileName) { DateTime = DateTime.Now };
            outputZip.PutNextEntry(entry);

            var xmlByte = _xmlReportConverter.Serialize(model).StringToByteArray();
            outputZip.Write(xmlByte, 0, xmlByte.Length);
        }

        public void ExportVersion(ZipOutputStream outputZip, double version)
        {
            ZipEntry entry = new ZipEntry(BasicReportFile) { DateTime = DateTime.Now };
            outputZip.PutNextEntry(entry);

            // The stored version carries the current time as its date.
            var xmlByte = _xmlVersionConverter.Serialize(new BaseVersion(version, DateTime.Now)).StringToByteArray();
            outputZip.Write(xmlByte, 0, xmlByte.Length);
        }

        public ReportModel ReadReport(ZipEntry theEntry, ZipInputStream inputZip)
        {
            if (!theEntry.IsFile)
            {
                return null;
            }

            var entryData = new MemoryStream();
            // Copies only the current entry's data, because ZipInputStream reads one entry at a
            // time.
            inputZip.CopyTo(entryData);
            byte[] buffer = entryData.ToArray();

            XmlDocument fileDoc = new XmlDocument();

            fileDoc.Load(new MemoryStream(buffer));

            // The version entry is still read and parsed before it is rejected here, so a
            // malformed Version.xml throws instead of returning null.
            if (theEntry.Name == BasicReportFile)
            {
                return null;
            }

            return HandleReport(theEntry, fileDoc);
        }

        public IVersion ReadVersion(ZipEntry theEntry, ZipInputStream inputZip)
        {
            if (!theEntry.IsFile)
            {
                return null;
            }

            var entryData = new MemoryStream();
            inputZip.CopyTo(entryData);
            byte[] buffer = entryData.ToArray();

            XmlDocument fileDoc = new XmlDocument();

            fileDoc.Load(new MemoryStream(buffer));

            // No name check is made, so any file entry is deserialized as a version document.
            return _xmlVersionConverter.Deserialize(fileDoc);

        }


        private void ImportReportArchiv(string zipFile)
        {
            Logger.Debug("Start reading " + zipFile);
            using (FileStream stream = File.OpenRead(zipFile))
            {
                using (var inputZip = new ZipInputStream(stream))
                {
                    IVersion version = null;
                    ZipEntry theEntry;
                    List<ReportModel> reports = new List<ReportModel>();

                    // Entries may come in any order; the version found is held until all reports
                    // are collected.
                    while ((theEntry = inputZip.GetNextEntry()) != null)
                    {
                        if (theEntry.IsFile)
                        {
                            var entryData = new MemoryStream();
                            inputZip.CopyTo(entryData);
                            byte[] buffer = entryData.ToArray();

                            XmlDocument fileDoc = new XmlDocument();

                            fileDoc.Load(new MemoryStream(buffer));

                            if (theEntry.Name != BasicReportFile)
                            {
                                Logger.Debug("->importing " + theEntry.Name);
                                // HandleReport throws for a name without a culture suffix, which
                                // aborts the whole import before anything is saved.
                                reports.Add(HandleReport(theEntry, fileDoc));
                            }
                            else
                            {
                                Logger.Debug("->Extracting version");
                                version = _xmlVersionConverter.Deserialize(fileDoc);
                            }

                        }
                    }
                    Logger.Debug($"Saving {reports.Count} to Database");
                    // Reports are saved before the version is written, so if Save throws the
                    // stored version stays old and the next check imports again.
                    _reportDao.Save(reports, null);
                    // With no Version.xml in the archive this stores null;
                    // CheckVersionAndImportIfNeeded prevents that by refusing archives that have
                    // no version.
                    _versionDao.ReportVersion = version?.Version;
                }
            }
        }

        private ReportModel HandleReport(ZipEntry file, XmlDocument xml)
        {
            Logger.Debug("Handling report " + file.Name);
            var report = _xmlReportConverter.Deserialize(xml);
            Logger.Debug("Report " + file.Name + " deserialized");
            report.FileName = file.Name;
            // Id and language both come from the entry name: "Lohn_de-ch.xml" gets Id "Lohn" and
            // the language of the de-ch culture.
            report.Id = ExtractName(file.Name);
            report.FkSprache = (int) GetFkSprache(file.Name);
            report.Orginalreport = 1;
            Logger.Debug("Report FileName " + report.FileName + ",Id:" + report.Id + ",Reportname: " +
                         report.Reportname0);
            return report;
        }

        private static string ExtractName(string filename)
        {
            // The check is a substring match on lower-cased culture names anywhere in the name,
            // while the cut always removes the last ExtensionLenght characters.
            if (CultureInfoProvider.SupportedCultures.Select(a => a.CI.Name.ToLower()).Any(filename.Contains))
            {
                return filename.Substring(0, filename.Length - ExtensionLenght);
            }
            throw new Exception(
                $"All reports file should ends with language definition like *_de-ch.xml, but found {filename}");
        }

        public double? GetReportVersion(string zipFile)
        {
            // The callback parses the stream it is given for Version.xml; the result is null when
            // that document deserializes to null.
            return ZipUtils.ExtractFromFileInZip(zipFile, BasicReportFile,
                stream =>
                {
                    XmlDocument fileDoc = new XmlDocument();
                    fileDoc.Load(stream);

                    return _xmlVersionConverter.Deserialize(fileDoc)?.Version;
                });
        }

        public ImportStatus CheckVersionAndImportIfNeeded(string zipfile)
        {
            if (!File.Exists(zipfile))
            {
                Logger.Debug($"Die Datei {zipfile} wurde nicht gefunden");
                return new ImportStatus()
                {
                    Successful = ImportStatus.State.ERROR,
                    Message = $"Die Datei {zipfile} wurde nicht gefunden"
                };
            }
            var newVersion = GetReportVersion(zipfile);

            // A missing version counts as an error, so archives without Version.xml are never
            // imported.
            if (!newVersion.HasValue)
            {
                Logger.Debug("Keine Report Version from ZIP  gefunden");
                return new ImportStatus()
                {
                    Successful = ImportStatus.State.ERROR,
                    Message = "Keine Version wurde gefunden im " + zipfile
                };
            }

            Logger.Debug($"Report Version from ZIP {newVersion} ");
            Logger.Debug($"Report Version from DB {_versionDao.ReportVersion} ");
            // A lifted comparison against a null database version is false, so the HasValue test
            // is what lets a first import run. Example: archive 3.0 against a stored 2.5 imports,
            // while against 3.0 or 3.5 it returns SKIP.
            if (newVersion.Value > _versionDao.ReportVersion || !_versionDao.ReportVersion.HasValue)
            {
                // Runs before the import and covers all subreports in the default session, not
                // only those in this archive.
                CleanupDuplicateSubreports();
                Logger.Debug("Start importing OriginalReport");
                ImportReportArchiv(zipfile);
                // Only SUCCESSFUL carries the version; SKIP and ERROR leave it at 0.
                return new ImportStatus() { Successful = ImportStatus.State.SUCCESSFUL, Version = newVersion.Value };
            }
            Logger.Debug($"Skipping imports because {newVersion} <= {_versionDao.ReportVersion}");
            return new ImportStatus() { Successful = ImportStatus.State.SKIP };
        }

        private void CleanupDuplicateSubreports()
        {
            Logger.Debug("Cleanup duplicate subreports..");

            var subreports = new XPQuery<sal_subreport>(XpoDefault.Session).ToList();

            // Keeps the first key of each (fk_masterreport, name) group, in the order of the
            // loaded list. Example: keys 10, 11 and 12, all with master 5 and name Kopf, keep 10
            // and delete 11 and 12.
            var toRetain = (
                from x in subreports
                group x by new { x.fk_masterreport, x.name } into y
                select y.First().key_subreport);

            var subreportsToDelete = subreports.Where(x => !toRetain.Contains(x.key_subreport)).ToList();
            if (subreportsToDelete.IsNotNullOrEmpty())
            {
                Logger.Debug($"Deleting {subreportsToDelete.Count()} duplicate subreports..");

                XpoDefault.Session.Delete(subreportsToDelete);
            }
        }

        private static Language GetFkSprache(string filename)
        {
            foreach (ISupportedIndexedCulture i in CultureInfoProvider.SupportedCultures)
            {
                if (filename.Contains(i.CI.Name.ToLower()))
                {
                    return i.Language;
                }
            }

            // HandleReport calls ExtractName first, and ExtractName throws on exactly the names
            // that would fall through to this default.
            return Language.DEUTSCH;
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
