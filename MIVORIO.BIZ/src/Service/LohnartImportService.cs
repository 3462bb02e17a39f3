/*
 * Imports the standard salary types (Lohnarten) shipped as a zip file next to the application. It
 * compares the version inside the file with the version kept through the Version DAO. The items
 * are saved only when the file is newer or nothing has been imported yet, and the stored version
 * is then raised. The content read from the zip stays in _model, and IsStandard and GetStandard
 * answer lookups from that cached copy. For that reason ImportStandardLohnarten has to run
 * successfully, with the file present, before either lookup is called.
 */
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Dao;
using StructureMap;
using MIVORIO.BIZ.Model;
using Commons;
using System.IO;
using System.Windows.Forms;
using NLog;
using Version = MIVORIO.BIZ.Version;

namespace MIVORIO.BIZ.Service
{
    [SingletonAttribute]
    public class LohnartImportService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly Lohnart _lohnartDao;
        private readonly Version _versionDao;

        /// <summary>
        /// Obtained from ZipServiceProvider when the instance is created; ImportZip turns the zip
        /// file into a SalaryItemExportModel.
        /// </summary>
        private readonly ZipService<SalaryItemExportModel> _lohnartZipService = ZipServiceProvider.GetLohnartenZipService();

        /// <summary>
        /// Filled only by ImportStandardLohnarten. If the file was missing or that call never ran,
        /// it stays null, and IsStandard or GetStandard would then fail on it.
        /// </summary>
        private SalaryItemExportModel _model;

        public LohnartImportService(Lohnart lohnartDao, Version versionDao)
        {
            _lohnartDao = lohnartDao;
            _versionDao = versionDao;
        }

        public List<IErrorLog> ImportStandardLohnarten()
        {
            Logger.Debug("Checking STDLohnarten..");
            // The zip is expected in a STDLohnarten folder under the application's start-up path.
            var filepath = Application.StartupPath + "\\STDLohnarten\\STDLohnarten.zip";

            if(File.Exists(filepath))
            {
                // The stored version; null means no standard set has been imported yet.
                double? current = _versionDao.LohnartVersion;

                Logger.Debug($"Current Lohnarten version: {current}");

                // The file is read even when no update follows, so _model is filled for later
                // lookups in both cases.
                _model = _lohnartZipService.ImportZip(filepath);
                var fileVersion = _model.Version;

                Logger.Debug($"STDLohnarten.zip Lohnarten version: {fileVersion}");

                // With a null current, the lifted > comparison is false, so the explicit null
                // check is what starts a first import. For example, stored 1.2 and file 1.3
                // import; stored 1.3 and file 1.3 skip.
                if(fileVersion > current || current == null)
                {
                    Logger.Debug($"New Lohnarten version {fileVersion} found, start importing..");
                    _lohnartDao.Save(_model.SalaryItems, false);
                    // The version is raised only after Save returns. If Save throws, the old
                    // version stays stored and the next call tries the import again.
                    _versionDao.LohnartVersion = fileVersion;

                    Logger.Debug($"New Lohnarten  version {fileVersion} successfully imported ");
                }
                else
                {
                    Logger.Debug("No need to update STDLohnarten");
                }
            }
            else
            {
                // A missing file is only logged; _model stays as it was, which is null if no
                // earlier call read the file.
                Logger.Error("Keine STD Lohnarten found in " + filepath);
            }

            // Returns null on every path; outcomes are reported only through the log.
            return null;
        }

        public bool IsStandard(int key)
        {
            // The first item with the key decides; an unknown key gives false rather than an
            // error.
            return _model.SalaryItems.FirstOrDefault(x => x.Key_Lohnart == key)?.Standard ?? false;
        }

        public LohnartModel GetStandard(int key)
        {
            Logger.Debug($"Getting STD Lohnart {key}");
            // If a key appears more than once in the file, the first match is used.
            var found = _model.SalaryItems.FirstOrDefault(x => x.Key_Lohnart == key);

            if (found == null)
            {
                Logger.Debug($"STD Lohnart {key} not found");
                return null;
            }

            Logger.Debug($"STD Lohnart {key} found, fetching");
            // Builds a new model by copying each property. Key_Lohnart fills Key_Lohnart,
            // OriginalKey and LoaKey alike, so all three start out equal. The lowercase
            // bezeichnung0 to bezeichnung3 go into Bezeichnung0 to Bezeichnung3. Setting
            // properties on the returned object leaves the cached item unchanged.
            return new LohnartModel
            {
                Key_Lohnart = found.Key_Lohnart,
                OriginalKey = found.Key_Lohnart,
                Standard = found.Standard,
                ConsiderCHTageJahr = found.ConsiderCHTageJahr,
                Jahresabschluss = found.Jahresabschluss,
                LoaKey = found.Key_Lohnart,
                Loa_Nr = found.Loa_Nr,
                STDBezeichnung = found.STDBezeichnung,
                Bezeichnung0 = found.bezeichnung0,
                Bezeichnung1 = found.bezeichnung1,
                Bezeichnung2 = found.bezeichnung2,
                Bezeichnung3 = found.bezeichnung3,
                loastatus = found.loastatus,
                b_mehrfacheingabe = found.b_mehrfacheingabe,
                lc_verbuchen_pers = found.lc_verbuchen_pers,
                b_pflichtahv = found.b_pflichtahv,
                b_pflichtalv = found.b_pflichtalv,
                b_pflichtsuva = found.b_pflichtsuva,
                b_pflichtuvgz = found.b_pflichtuvgz,
                b_pflichtsteuer = found.b_pflichtsteuer,
                b_pflichtktg = found.b_pflichtktg,
                b_pflichtkk = found.b_pflichtkk,
                b_pflichtbvg = found.b_pflichtbvg,
                b_pflichtpk = found.b_pflichtpk,
                rundung = found.rundung,
                aufabrundungsdelta = found.aufabrundungsdelta,
                b_betrag = found.b_betrag,
                b_abzug = found.b_abzug,
                b_kumulativ = found.b_kumulativ,
                b_nichtrechnen = found.b_nichtrechnen,
                b_hilfslohnart = found.b_hilfslohnart,
                b_unsichtbar = found.b_unsichtbar,
                b_immersichtbar = found.b_immersichtbar,
                b_vorgabe = found.b_vorgabe,
                b_netto = found.b_netto,
                fk_aufrechloa = found.fk_aufrechloa,
                d_genauigkeit = found.d_genauigkeit,
                d_anzrep = found.d_anzrep,
                b_einheitenable = found.b_einheitenable,
                b_ansatzenable = found.b_ansatzenable,
                memo0 = found.memo0,
                memo1 = found.memo1,
                memo2 = found.memo2,
                memo3 = found.memo3,
                memoIntern0 = found.memoIntern0,
                memoIntern1 = found.memoIntern1,
                memoIntern2 = found.memoIntern2,
                memoIntern3 = found.memoIntern3,
                verbuchungsformel = found.verbuchungsformel,
                einheit = found.einheit,
                ansatz = found.ansatz,
                lc_individuell = found.lc_individuell,
                lc_feld1 = found.lc_feld1,
                lc_operator1 = found.lc_operator1,
                lc_sollwert1 = found.lc_sollwert1,
                lcverknuepfung1u2 = found.lcverknuepfung1u2,
                lc_feld2 = found.lc_feld2,
                lc_operator2 = found.lc_operator2,
                lc_sollwert2 = found.lc_sollwert2,
                lc_feld3 = found.lc_feld3,
                lc_operator3 = found.lc_operator3,
                lc_sollwert3 = found.lc_sollwert3,
                lcverknuepfung3u4 = found.lcverknuepfung3u4,
                lc_feld4 = found.lc_feld4,
                lc_operator4 = found.lc_operator4,
                lc_sollwert4 = found.lc_sollwert4,
                lcverknuepfungstelle = found.lcverknuepfungstelle,
                lcverknuepfungindividuell = found.lcverknuepfungindividuell,
                loblasummierung = found.loblasummierung,
                loblaeinheitbezeichnung0 = found.loblaeinheitbezeichnung0,
                loblaansatzbezeichnung0 = found.loblaansatzbezeichnung0,
                b_leistdritter = found.b_leistdritter,
                b_basislohnart = found.b_basislohnart,
                fk_loaklasse = found.fk_loaklasse,
                fk_dritterloa = found.fk_dritterloa,
                StatistikKuerzel = found.StatistikKuerzel,
                loblaeinheitbezeichnung1 = found.loblaeinheitbezeichnung1,
                loblaeinheitbezeichnung2 = found.loblaeinheitbezeichnung2,
                loblaeinheitbezeichnung3 = found.loblaeinheitbezeichnung3,
                loblaansatzbezeichnung1 = found.loblaansatzbezeichnung1,
                loblaansatzbezeichnung2 = found.loblaansatzbezeichnung2,
                loblaansatzbezeichnung3 = found.loblaansatzbezeichnung3,
                loblabetragbezeichnung0 = found.loblabetragbezeichnung0,
                loblabetragbezeichnung1 = found.loblabetragbezeichnung1,
                loblabetragbezeichnung2 = found.loblabetragbezeichnung2,
                loblabetragbezeichnung3 = found.loblabetragbezeichnung3,
                loblaeinheitblank = found.loblaeinheitblank,
                loblaeinheitfaktor = found.loblaeinheitfaktor,
                loblaeinheitanzkomma = found.loblaeinheitanzkomma,
                loblaansatzblank = found.loblaansatzblank,
                loblaansatzfaktor = found.loblaansatzfaktor,
                loblaansatzanzkomma = found.loblaansatzanzkomma,
                loblabetragblank = found.loblabetragblank,
                loblabetragfaktor = found.loblabetragfaktor,
                loblabetraganzkomma = found.loblabetraganzkomma,
                fromdate = found.fromdate,
                todate = found.todate,
                insertdate = found.insertdate,
                insertuser = found.insertuser,
                insertmachine = found.insertmachine,
                verbuch_beimspeichern = found.verbuch_beimspeichern,
                b_BVGRueck = found.b_BVGRueck,
                FaktorBVG = found.FaktorBVG,
                QSTKorr = found.QSTKorr,
                TypJahresAuswertung = found.TypJahresAuswertung,
                QstTyp = found.QstTyp,
                Deleted = found.Deleted,
                OncePerMonth = found.OncePerMonth
            };
        }
    }
}
