/*
 * Builds one mapping container for each wage-code history it is given and saves it through the
 * mapping DAO. Migration first stores the session, the standard firm and a billing date in fields,
 * and loads every sal_lohncodeMA row once. The private lookups below read those fields, so they
 * only work during a Migration call. For each history, Create asks ten per-insurance getters for
 * an entry. Each getter takes the insurance from a foreign key on the history and finds the
 * wage-code row with the matching VersichererCtrl. Some getters also add code data from the
 * insurance version that is valid at the billing date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using static Commons.API.Data;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    /// <summary>
    /// There is one shared instance, so _session, _currentFirma and _abrechnungsDatum always hold
    /// the values from the most recent Migration call.
    /// </summary>
    [StructureMap.Singleton]
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class LohncodeMappingMigrator
    {
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// These DAOs are resolved from the container once, when the instance is built, and every
        /// Migration call reuses them.
        /// </summary>
        private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();
        private readonly DynPK _dynPKDao = Bootstrapper.GetInstance<DynPK>();
        private readonly FirmaVersicherungDao _firmaVersicherungDao = Bootstrapper.GetInstance<FirmaVersicherungDao>();
        /// <summary>
        /// Set at the start of Migration and used to build every LohncodesKey.
        /// </summary>
        private sal_firma _currentFirma;
        /// <summary>
        /// Reference date used by GetVersHist to pick the insurance history version.
        /// </summary>
        private DateTime _abrechnungsDatum;
        /// <summary>
        /// Session of the running Migration call; every lookup in the private helpers goes through
        /// it.
        /// </summary>
        private Session _session;

        public List<IErrorLog> Migration(Session session, List<sal_lohncodeHist> lcHistoryList)
        {
            // These three fields must be set before the loop, because Create and all the getters
            // read them.
            _session = session;
            // The whole sal_lohncodeMA table is read once and then filtered in memory for each
            // history, instead of being queried once per history.
            var lcMaList = new XPCollection<sal_lohncodeMA>(session).ToList();
            _currentFirma = Firma.StandardFirmaData(session);
            _abrechnungsDatum = GetAbrechnungsdatum(session);
            foreach (var lcHistory in lcHistoryList)
            {
                Logger.Debug($"Starting extracting MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
                var localEntryId = lcHistory.Id;
                // This filter is lazy and only runs when Create materialises it. If no rows match,
                // every getter returns null for this history.
                var lcList = lcMaList.Where(t => t.fk_lohncodeHist.Id == localEntryId);
                var result = Create(lcHistory, lcList);
                // The history Id is passed as the key, so a second run over the same history
                // addresses the same mapping.
                _lohncodeMaHistMappingDao.SaveOrUpdate(session, lcHistory.Id, result);
                Logger.Debug($"MappingEntry {result} successfully saved");
            }

            return null;
        }

        /// <summary>
        /// Returns the abrechnungsdatum of the first active wage run with lohnlauftyp 0. If there
        /// is no such run, today's date is used, and insurance versions are then chosen as of
        /// today.
        /// </summary>
        private DateTime GetAbrechnungsdatum(Session session)
        {
            var laufCol = new XPCollection<sal_firmaLohnlaeufe>(session);
            laufCol.Criteria = DevExpress.Data.Filtering.CriteriaOperator.And(DevExpress.Data.Filtering.CriteriaOperator.Parse("aktiv == true"), new DevExpress.Data.Filtering.BinaryOperator("lohnlauftyp", 0));
            var firstOrDefault = laufCol.FirstOrDefault();
            return firstOrDefault?.abrechnungsdatum ?? DateTime.Today;
        }

        /// <summary>
        /// Keys the container by key_lohncodeHist and adds entries in a fixed order: AHV, UVG,
        /// UVGZ, UVGZ2, KTG1, KTG2, BVG, BVG2, KK, PK. A getter returns null when the history lacks
        /// that insurance or has no matching wage-code row.
        /// </summary>
        private IdMappingContainer Create(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            // Materialised once here, because each of the ten getters enumerates the list again.
            var lcMaList = lcList.ToList();
            return new IdMappingContainer(lcHistory.key_lohncodeHist)
                .AddEntry(GetAHV(lcHistory, lcMaList))
                .AddEntry(GetUVG(lcHistory, lcMaList))
                .AddEntry(GetUVGZ(lcHistory, lcMaList))
                .AddEntry(GetUVGZ2(lcHistory, lcMaList))
                .AddEntry(GetKTG1(lcHistory, lcMaList))
                .AddEntry(GetKTG2(lcHistory, lcMaList))
                .AddEntry(GetBVG(lcHistory, lcMaList))
                .AddEntry(GetBVG2(lcHistory, lcMaList))
                .AddEntry(GetKK(lcHistory, lcMaList))
                .AddEntry(GetPK(lcHistory, lcMaList));
        }

        /// <summary>
        /// The code is the wage-code row's Zeile as text, so Zeile 4 gives "4". The last argument
        /// carries the BVG table that the DynPK data for this Zeile points to, and it can be null.
        /// </summary>
        private IdMappingContainerEntry GetPK(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting PK MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var extractionResult = Extract(VersExtractor, lcHistory, lcList, LohncodePerson.PK);
            if (extractionResult == null)
                return null;
            var bvgTable = GetBvgTabelle(extractionResult);
            var result = new IdMappingContainerEntry(
                extractionResult.VersId,
                LohncodePerson.PK,
                Convert.ToString(extractionResult.LohncodeMA?.Zeile),
                extractionResult.VersTyp,
                extractionResult.LohncodesKey,
                null,
                null,
                null,
                null,
                bvgTable
            );
            Logger.Debug($"PK MappingEntry created {result}");
            return result;

            // Picks the history column that supplies the insurance for this kind; each getter has
            // its own such local function.
            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_pkVersich;
        }

        /// <summary>
        /// Built like the PK entry but carries no extra lookup data.
        /// </summary>
        private IdMappingContainerEntry GetKK(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting KK MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var extractionResult = Extract(VersExtractor, lcHistory, lcList, LohncodePerson.KK);
            if (extractionResult == null)
                return null;
            var result = new IdMappingContainerEntry(
                extractionResult.VersId,
                LohncodePerson.KK,
                Convert.ToString(extractionResult.LohncodeMA?.Zeile),
                extractionResult.VersTyp,
                extractionResult.LohncodesKey,
                null,
                null,
                null,
                null,
                null
            );
            Logger.Debug($"KK MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_kkVersich;
        }

        /// <summary>
        /// The code comes from the dynamic AHV item for the valid insurance version, and it is null
        /// when no item is found.
        /// </summary>
        private IdMappingContainerEntry GetBVG2(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting BVG2 MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var extractionResult = Extract(VersExtractor, lcHistory, lcList, LohncodePerson.BVG_2);
            if (extractionResult == null)
                return null;
            var dynAhv = GetDynAhv(extractionResult);
            var result = new IdMappingContainerEntry(
                extractionResult.VersId,
                LohncodePerson.BVG_2,
                dynAhv?.Code,
                extractionResult.VersTyp,
                extractionResult.LohncodesKey,
                dynAhv
            );
            Logger.Debug($"BVG2 MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_bvg2Versich;


        }

        /// <summary>
        /// Same as GetBVG2, but it reads fk_bvgVersich and matches rows with BVG.
        /// </summary>
        private IdMappingContainerEntry GetBVG(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting BVG MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var extractionResult = Extract(VersExtractor, lcHistory, lcList, LohncodePerson.BVG);
            if (extractionResult == null)
                return null;
            var dynAhv = GetDynAhv(extractionResult);
            var result = new IdMappingContainerEntry(
                extractionResult.VersId,
                LohncodePerson.BVG,
                dynAhv?.Code,
                extractionResult.VersTyp,
                extractionResult.LohncodesKey,
                dynAhv
            );
            Logger.Debug($"BVG MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_bvgVersich;

        }

        /// <summary>
        /// KTG2, KTG1, UVGZ and UVGZ2 all go through GetKTGUVGZEntry and differ only in the history
        /// column and the VersichererCtrl value.
        /// </summary>
        private IdMappingContainerEntry GetKTG2(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting KTG2 MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var result = GetKTGUVGZEntry(VersExtractor, lcHistory, lcList, LohncodePerson.KTG2);
            Logger.Debug($"KTG2 MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_ktg2Versich;
        }


        private IdMappingContainerEntry GetKTG1(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting KTG1 MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var result = GetKTGUVGZEntry(VersExtractor, lcHistory, lcList, LohncodePerson.KTG);
            Logger.Debug($"KTG1 MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_ktgVersich;

        }

        private IdMappingContainerEntry GetUVGZ2(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting UVGZ2 MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var result = GetKTGUVGZEntry(VersExtractor, lcHistory, lcList, LohncodePerson.UVGZ2);
            Logger.Debug($"UVGZ2 MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_uvgz2Versich;

        }

        private IdMappingContainerEntry GetUVGZ(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting UVGZ MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var result = GetKTGUVGZEntry(VersExtractor, lcHistory, lcList, LohncodePerson.UVGZ);
            Logger.Debug($"UVGZ MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_uvgzVersich;
        }
        private IdMappingContainerEntry GetUVG(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting UVG MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            // The UVG insurance is tried first. SUVA is used only when the history has no UVG
            // insurance or no matching row.
            var extractionResult = ExtractUVG(UvgExtractor, lcHistory, lcList);
            if (extractionResult == null)
            {
                extractionResult = ExtractUVG(SuvaExtractor, lcHistory, lcList);
                if (extractionResult == null)
                    return null;
            }

            var dynSuva = GetDynSuva(extractionResult);
            // The code is built as text, so a dynamic SUVA Code of "U" and a lohncodenr of 3 give
            // "U2".
            var result = new IdMappingContainerEntry(
                extractionResult.VersId,
                LohncodePerson.UVG,
                dynSuva?.Code + (extractionResult.LohncodesKey.lohncodenr - 1),
                extractionResult.VersTyp,
                extractionResult.LohncodesKey,
                null,
                null,
                null,
                dynSuva
            );
            Logger.Debug($"UVG MappingEntry created {result}");
            return result;

            sal_versicherungen UvgExtractor(sal_lohncodeHist t) => t.fk_uvgVersich;
            sal_versicherungen SuvaExtractor(sal_lohncodeHist t) => t.fk_suvaVersich;
        }

        /// <summary>
        /// The code is the key's lohncodenr as text, for example 12 gives "12". No version lookup
        /// happens, so the billing date plays no part here.
        /// </summary>
        private IdMappingContainerEntry GetAHV(sal_lohncodeHist lcHistory, IEnumerable<sal_lohncodeMA> lcList)
        {
            Logger.Debug($"Extracting AHV MappingEntry for lohncodehistory {lcHistory.Id}:{lcHistory.Von} ");
            var extractionResult = Extract(VersExtractor, lcHistory, lcList, LohncodePerson.AHV);
            if (extractionResult == null)
                return null;
            var result = new IdMappingContainerEntry(
                extractionResult.VersId,
                LohncodePerson.AHV,
                Convert.ToString(extractionResult.LohncodesKey.lohncodenr),
                extractionResult.VersTyp,
                extractionResult.LohncodesKey
            );
            Logger.Debug($"AHV MappingEntry created {result}");
            return result;

            sal_versicherungen VersExtractor(sal_lohncodeHist t) => t.fk_ahvVersich;
        }

        /// <summary>
        /// Besides the dynamic AHV item, this looks up the firm insurance row for the wage-code
        /// row's Zeile in the insurance version valid at the billing date, and passes it as the
        /// last argument.
        /// </summary>
        private IdMappingContainerEntry GetKTGUVGZEntry(
            Func<sal_lohncodeHist, sal_versicherungen> versExtractor,
            sal_lohncodeHist lcHistory,
            IEnumerable<sal_lohncodeMA> lcList,
            LohncodePerson versCtrl
        )
        {
            var extractionResult = Extract(versExtractor, lcHistory, lcList, versCtrl);
            if (extractionResult == null)
                return null;
            var dynAhv = GetDynAhv(extractionResult);
            var versHist = GetVersHist(extractionResult.VersId);
            var firmaVersicherung = GetFirmaVersicherung(extractionResult.LohncodeMA.Zeile, versHist.key_versicherungshist);
            return new IdMappingContainerEntry(
                extractionResult.VersId,
                versCtrl,
                dynAhv?.Code,
                extractionResult.VersTyp,
                extractionResult.LohncodesKey,
                dynAhv,
                null,
                null,
                null,
                null,
                firmaVersicherung
            );
        }

        #region internals

        /// <summary>
        /// Returns null when the history has no insurance of this kind, or when no row carries
        /// VersichererCtrl equal to versCtrl. When several rows match, the first one wins.
        /// </summary>
        private VersicherungResults Extract(
            Func<sal_lohncodeHist, sal_versicherungen> versExtractor,
            sal_lohncodeHist lcHistory,
            IEnumerable<sal_lohncodeMA> lcList,
            LohncodePerson versCtrl
        )
        {
            var sVers = versExtractor(lcHistory);
            if (sVers == null)
                return null;

            var versId = sVers.Id;
            var lohncode = lcList.FirstOrDefault(t => t.VersichererCtrl == (int)versCtrl);
            if (lohncode == null)
                return null;
            return new VersicherungResults
            {
                VersId = versId,
                VersCtrl = (int)versCtrl,
                VersTyp = sVers.VersTyp,
                LohncodesKey = new LohncodesKey(lohncode.VersichererCtrl, lohncode.Zeile, _currentFirma),
                LohncodeMA = lohncode
            };
        }

        /// <summary>
        /// Accepts a row whose control is either SUVA or UVG, but always builds the key with UVG.
        /// The insurance's VersTyp is stored in VersTyp here.
        /// </summary>
        private VersicherungResults ExtractUVG(
            Func<sal_lohncodeHist, sal_versicherungen> versExtractor,
            sal_lohncodeHist lcHistory,
            IEnumerable<sal_lohncodeMA> lcList
        )
        {
            var sVers = versExtractor(lcHistory);
            if (sVers == null)
                return null;

            var versId = sVers.Id;
            var lohncode = lcList.FirstOrDefault(t =>
                t.VersichererCtrl == (int)LohncodePerson.SUVA ||
                t.VersichererCtrl == (int)LohncodePerson.UVG);
            if (lohncode == null)
                return null;
            return new VersicherungResults
            {
                VersId = versId,
                VersTyp = sVers.VersTyp,
                LohncodesKey = new LohncodesKey((int)LohncodePerson.UVG, lohncode.Zeile, _currentFirma),
                LohncodeMA = lohncode
            };
        }

        /// <summary>
        /// The DAO takes the history key first and the code number second, which is the reverse of
        /// this method's parameter order.
        /// </summary>
        private sal_firmaversicherungen GetFirmaVersicherung(int codeNr, int versHistId)
        {
            return _firmaVersicherungDao.GetPGItem(_session, versHistId, codeNr);
        }

        /// <summary>
        /// Finds the DynPK data for the valid insurance version and the row's Zeile, and returns
        /// null when there is none.
        /// </summary>
        private sal_bvgtabellen GetBvgTabelle(VersicherungResults result)
        {
            var versHist = GetVersHist(result.VersId);
            var dynPk = _dynPKDao.Data(_session, versHist, result.LohncodeMA.Zeile);
            return dynPk?.fk_bvgtabellen;
        }

        /// <summary>
        /// The result's VersCtrl decides the lookup column: Gruppe for BVG or BVG_2, and Zeile
        /// otherwise.
        /// </summary>
        private sal_dynahv GetDynAhv(VersicherungResults result)
        {
            var versHist = GetVersHist(result.VersId);
            return result.VersCtrl == (int)LohncodePerson.BVG
                   || result.VersCtrl == (int)LohncodePerson.BVG_2
                ? DynAHV.GetItem(_session, versHist, result.LohncodeMA.Gruppe)
                : DynAHV.GetItem(_session, versHist, result.LohncodeMA.Zeile);
        }

        /// <summary>
        /// The dynamic SUVA item is always looked up by the row's Gruppe.
        /// </summary>
        private sal_dynsuva GetDynSuva(VersicherungResults result)
        {
            var versHist = GetVersHist(result.VersId);
            return DynSUVA.GetItem(_session, versHist, result.LohncodeMA.Gruppe);
        }

        /// <summary>
        /// Returns the insurance history version that applies at _abrechnungsDatum, the date set by
        /// Migration.
        /// </summary>
        private sal_versicherungenHist GetVersHist(int versId)
        {
            return VersicherungsHistory.GetActualData(_session, versId, _abrechnungsDatum);
        }

        /// <summary>
        /// Carries what the extract methods found from one insurance and its wage-code row to the
        /// getters that build the entries.
        /// </summary>
        private class VersicherungResults
        {
            public int VersId { get; set; }
            public int? VersCtrl { get; set; }
            public int? VersTyp { get; set; }
            public LohncodesKey LohncodesKey { get; set; }
            public sal_lohncodeMA LohncodeMA { get; set; }
        }
        #endregion
    }
}
