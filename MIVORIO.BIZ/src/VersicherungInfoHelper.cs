/*
 * Decides whether an insurance's premium group (PG) or wage code may still be changed, by checking
 * whether payroll calculation data already exists for a history period and which employees hold
 * matching wage-code history entries at the current payroll date. Each public check comes as two
 * overloads, one taking the persistence entities and one taking the data objects
 * FirmaVersicherungData, VersHistory and IDynVers, with the same shape. The insurance type picks
 * one of three tests: calculation data for the period's start date, a lookup in the employee
 * wage-code mapping, or a search through wage-code history. Types not named in a switch always
 * yield false. The three DAOs are set once in the constructor and only read afterwards.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class VersicherungInfoHelper
    {
        /// <summary>
        /// Reads the mappings between employee wage-code history and codes or PGs; every usage
        /// lookup starts here.
        /// </summary>
        private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao;
        /// <summary>
        /// Supplies the full wage-code history list that the Find methods filter in memory.
        /// </summary>
        private readonly LohncodeHistory _lohncodeHistoryDao;
        /// <summary>
        /// Answers whether calculation data exists for a given date; used by both CalculationExists
        /// overloads.
        /// </summary>
        private readonly Jahr _jahrDao;

        public VersicherungInfoHelper(LohncodeMAHistMappingDao lohncodeMaHistMappingDao, Jahr jahrDao, LohncodeHistory lohncodeHistoryDao)
        {
            _lohncodeMaHistMappingDao = lohncodeMaHistMappingDao;
            _jahrDao = jahrDao;
            _lohncodeHistoryDao = lohncodeHistoryDao;
        }

        /// <summary>
        /// A missing model or VersTyp gives false. For the first group of types, usage means
        /// calculation data exists for the start date of the item's insurance history. For the
        /// second group, usage means at least one employee has a matching PG entry that is active
        /// on the current payroll date. Any other type stays false.
        /// </summary>
        public bool IstPGVerwendet(VersicherungModel model, sal_firmaversicherungen item)
        {
            bool hatAbhängigkeiten = false;

            if (model?.VersTyp == null)
                return false;

            switch ((LohncodePerson)model.VersTyp)
            {
                case LohncodePerson.FAK_BasisVers:
                case LohncodePerson.FAK_KrankenVers:
                case LohncodePerson.FAK_UnfallVers:
                case LohncodePerson.FAK_BidgWohnruhm:
                case LohncodePerson.GAV_Familienzulage:
                case LohncodePerson.NatVers_AHV_IVBeiArbehmer:
                case LohncodePerson.U3_Kinderzulage:
                case LohncodePerson.U4_MuterschZulage:
                case LohncodePerson.Estag_PfLohnfortza:
                    // The history comes from the item and CalculationExists reads its Von without
                    // a null check, so an item with a history is expected here.
                    hatAbhängigkeiten = CalculationExists(item?.fk_versicherungenHist);
                    break;

                case LohncodePerson.LV_FZulPfliv:
                case LohncodePerson.jUVG_Versicherung:
                case LohncodePerson.EO_Verdienstausfall:
                case LohncodePerson.Versicherung_MitSpezKurzarbe:
                    hatAbhängigkeiten = FindWhoIsUsingPGAndWhenFromCurrentTimeline(model, item).Any();
                    break;
            }

            Logger.Debug($"PG for versicherung {model.Bezeichnung0}-{model.VersTyp} ist verwendet: {hatAbhängigkeiten}");

            return hatAbhängigkeiten;
        }

        /// <summary>
        /// Combines with OR: true if the PG is in use as IstPGVerwendet defines it, or if
        /// calculation data exists for vHist's start date. Both checks always run, so vHist must be
        /// non-null.
        /// </summary>
        public bool IsPGInCalculation(VersicherungModel model, sal_firmaversicherungen item, sal_versicherungenHist vHist)
        {
            var istVerwendet = IstPGVerwendet(model, item);
            var calcExists = CalculationExists(vHist);

            Logger.Debug($"PG for versicherung {model.Bezeichnung0}-{model.VersTyp} ist verwendet: {istVerwendet}");
            Logger.Debug($"PG for versicherung {model.Bezeichnung0}-{model.VersTyp} hat berechnungen: {calcExists}");
            return istVerwendet || calcExists;
        }

        /// <summary>
        /// The insurance id is read along the chain item, history, insurance; any missing link
        /// returns false before the switch. Three tests are possible: calculation data for the
        /// history's start, a match on the code's first letter, or a match on the whole code.
        /// </summary>
        public bool IstCodeVerwendet(LohncodePerson type, IDynVersicherung item)
        {
            bool hatAbhängigkeiten = false;

            var versichId = item?.fk_versichhist?.fk_versicherung?.Id;
            if (versichId == null)
                return false;

            // In this overload FAK_BidgWohnruhm falls into the calculation group; the VersHistory
            // overload checks it by exact code instead.
            switch (type)
            {
                case LohncodePerson.FAK_BasisVers:
                case LohncodePerson.FAK_BidgWohnruhm:
                case LohncodePerson.NatVers_IVZuschlAHV:
                case LohncodePerson.GAV_Familienzulage:
                case LohncodePerson.NatVers_AHV_IVBeiArbehmer:
                case LohncodePerson.Estag_PfLohnfortza:
                    hatAbhängigkeiten = CalculationExists(item.fk_versichhist);
                    break;

                case LohncodePerson.FAK_KrankenVers:
                case LohncodePerson.U4_MuterschZulage:
                    // For these types only the leading letter of the trimmed code is compared in
                    // the mapping, so codes sharing that letter count as the same usage.
                    hatAbhängigkeiten = _lohncodeMaHistMappingDao.IstFirstLetterOfCodeVerwendet(versichId.Value, item.Code.SecureTrim());
                    break;

                case LohncodePerson.FAK_UnfallVers:
                case LohncodePerson.LV_FZulPfliv:
                case LohncodePerson.jUVG_Versicherung:
                case LohncodePerson.U3_Kinderzulage:
                case LohncodePerson.EO_Verdienstausfall:
                case LohncodePerson.Versicherung_MitSpezKurzarbe:
                    hatAbhängigkeiten = _lohncodeMaHistMappingDao.IstCodeVerwendet(versichId.Value, item.Code.SecureTrim());
                    break;
            }

            Logger.Debug($"Code {item.Code} for {item.Bezeichnung0}-{type} ist verwendet: {hatAbhängigkeiten}");
            return hatAbhängigkeiten;
        }

        /// <summary>
        /// Unlike the PG variant this combines with AND: the code must be in use and calculation
        /// data must exist for vHist's start date. A code in use while no calculation exists gives
        /// false.
        /// </summary>
        public bool IsCodeInCalculation(LohncodePerson type, IDynVersicherung item, sal_versicherungenHist vHist)
        {
            var istVerwendet = IstCodeVerwendet(type, item);
            var calcExists = CalculationExists(vHist);

            Logger.Debug($"Code {item.Code} for {item.Bezeichnung0}-{type} ist verwendet: {istVerwendet}");
            Logger.Debug($"Code {item.Code} for {item.Bezeichnung0}-{type} hat berechnungen: {calcExists}");
            return istVerwendet && calcExists;
        }

        /// <summary>
        /// The type parameter takes no part in the lookup. Mapping entries that match the code's
        /// first letter give the history ids, and the full history list is then narrowed to those
        /// ids.
        /// </summary>
        public Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>> FindWhoIsUsingCodeFromCurrentTimeline(LohncodePerson type,
            IDynVersicherung item)
        {
            var versichId = item?.fk_versichhist?.fk_versicherung?.Id;
            if (versichId == null)
                return new Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>>();

            var lohncodes = _lohncodeMaHistMappingDao.GetEntriesWhereFirstLetterOfCode(versichId.Value, item.Code.SecureTrim());
            var lohncodePKs = lohncodes.Select(x => x.fk_lchist).Distinct();

            // Grouping by employee keeps one key per employee, so ToDictionary gets no duplicate
            // keys. Inside each group only entries whose Von..Bis range contains
            // Lohnlauf.Abrechnungsdatum survive; employees left with none are dropped. Example:
            // entries Jan-Mar and Apr-Dec with a payroll date of 15 May keep only the Apr-Dec
            // entry.
            var data = _lohncodeHistoryDao.GetList()
                .Where(x => lohncodePKs.Contains(x.Id))
                .GroupBy(p => p.fk_mitarbeiter, p => p,
                    (key, value) =>
                        new
                        {
                            mitarbeiter = key, lohncodeHist = value.Where(x => Lohnlauf.Abrechnungsdatum.InRange(x.Von, x.Bis)).ToList()
                        })
                .OrderBy(x => x.mitarbeiter.PersNr)
                .Where(x => x.lohncodeHist.Any())
                .ToDictionary(x => x.mitarbeiter, x => x.lohncodeHist);

            return data;
        }

        /// <summary>
        /// Same pipeline as the code search, but the mapping entries come from the trimmed PG of
        /// the firm insurance together with the model. item must be non-null, since item.PG is read
        /// directly. An empty result means no employee uses the PG at the current payroll date.
        /// </summary>
        public Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>> FindWhoIsUsingPGAndWhenFromCurrentTimeline(VersicherungModel model,
            sal_firmaversicherungen item)
        {
            var pgs = _lohncodeMaHistMappingDao.GetEntriesWherePGUsed(model, item.PG.SecureTrim());
            var lohncodePKs = pgs.Select(x => x.fk_lchist).Distinct();
            var data = _lohncodeHistoryDao.GetList()
                .Where(x => lohncodePKs.Contains(x.Id))
                .GroupBy(p => p.fk_mitarbeiter, p => p,
                    (key, value) =>
                        new
                        {
                            mitarbeiter = key,
                            lohncodeHist = value.Where(x => Lohnlauf.Abrechnungsdatum.InRange(x.Von, x.Bis)).ToList()
                        })
                .OrderBy(x => x.mitarbeiter.PersNr)
                .Where(x => x.lohncodeHist.Any())
                .ToDictionary(x => x.mitarbeiter, x => x.lohncodeHist);

            return data;
        }

        /// <summary>
        /// Delegates to the year DAO using the history's start date; vHist must not be null.
        /// </summary>
        private bool CalculationExists(sal_versicherungenHist vHist)
        {
            return _jahrDao.HatBerechnungsdaten(vHist.Von);
        }

        /// <summary>
        /// Same OR rule as the entity overload. Both the usage check and the calculation check take
        /// their date from vHist.Von, so vHist must be non-null.
        /// </summary>
        public bool IsPGInCalculation(VersicherungModel model, FirmaVersicherungData item, VersHistory vHist)
        {
            var istVerwendet = IstPGVerwendet(model, item, vHist);
            var calcExists = CalculationExists(vHist.Von);

            Logger.Debug($"PG for versicherung {model.Bezeichnung0}-{model.VersTyp} ist verwendet: {istVerwendet}");
            Logger.Debug($"PG for versicherung {model.Bezeichnung0}-{model.VersTyp} hat berechnungen: {calcExists}");
            return istVerwendet || calcExists;
        }

        /// <summary>
        /// Mirrors the entity overload. The only difference is that the calculation group uses the
        /// passed vHist.Von rather than a history reached through the item.
        /// </summary>
        public bool IstPGVerwendet(VersicherungModel model, FirmaVersicherungData item, VersHistory vHist)
        {
            bool hatAbhängigkeiten = false;

            if (model?.VersTyp == null)
                return false;

            switch ((LohncodePerson)model.VersTyp)
            {
                case LohncodePerson.FAK_BasisVers:
                case LohncodePerson.FAK_KrankenVers:
                case LohncodePerson.FAK_UnfallVers:
                case LohncodePerson.FAK_BidgWohnruhm:
                case LohncodePerson.GAV_Familienzulage:
                case LohncodePerson.NatVers_AHV_IVBeiArbehmer:
                case LohncodePerson.U3_Kinderzulage:
                case LohncodePerson.U4_MuterschZulage:
                case LohncodePerson.Estag_PfLohnfortza:
                    hatAbhängigkeiten = CalculationExists(vHist.Von);
                    break;

                case LohncodePerson.LV_FZulPfliv:
                case LohncodePerson.jUVG_Versicherung:
                case LohncodePerson.EO_Verdienstausfall:
                case LohncodePerson.Versicherung_MitSpezKurzarbe:
                    hatAbhängigkeiten = FindWhoIsUsingPGAndWhenFromCurrentTimeline(model, item).Any();
                    break;
            }

            Logger.Debug($"PG for versicherung {model.Bezeichnung0}-{model.VersTyp} ist verwendet: {hatAbhängigkeiten}");

            return hatAbhängigkeiten;
        }

        /// <summary>
        /// Shared by the data-object overloads, which already hold the date itself.
        /// </summary>
        private bool CalculationExists(System.DateTime von)
        {
            return _jahrDao.HatBerechnungsdaten(von);
        }

        /// <summary>
        /// AND rule as in the entity version. IstCodeVerwendet may itself test calculation data for
        /// the same vHist.Von, in which case both checks ask the same question.
        /// </summary>
        public bool IsCodeInCalculation(LohncodePerson type, IDynVers item, VersHistory vHist)
        {
            var istVerwendet = IstCodeVerwendet(type, item, vHist);
            var calcExists = CalculationExists(vHist.Von);

            Logger.Debug($"Code {item.Code} for {item.Bezeichnung0}-{type} ist verwendet: {istVerwendet}");
            Logger.Debug($"Code {item.Code} for {item.Bezeichnung0}-{type} hat berechnungen: {calcExists}");
            return istVerwendet && calcExists;
        }

        /// <summary>
        /// The insurance id here comes from vHist.FkVersicherung instead of from the item's history
        /// chain. If vHist or that key is null, the method returns false before any test runs.
        /// </summary>
        public bool IstCodeVerwendet(LohncodePerson type, IDynVers item, VersHistory vHist)
        {
            bool hatAbhängigkeiten = false;
            var versichId = vHist?.FkVersicherung;
            if (versichId == null)
                return false;

            switch (type)
            {
                case LohncodePerson.FAK_BasisVers:
                case LohncodePerson.NatVers_IVZuschlAHV:
                case LohncodePerson.GAV_Familienzulage:
                case LohncodePerson.NatVers_AHV_IVBeiArbehmer:
                case LohncodePerson.Estag_PfLohnfortza:
                    hatAbhängigkeiten = CalculationExists(vHist.Von);
                    break;

                case LohncodePerson.FAK_KrankenVers:
                case LohncodePerson.U4_MuterschZulage:
                    hatAbhängigkeiten = _lohncodeMaHistMappingDao.IstFirstLetterOfCodeVerwendet(versichId.Value, item.Code.SecureTrim());
                    break;

                // In this overload FAK_BidgWohnruhm is checked by exact code match.
                case LohncodePerson.FAK_UnfallVers:
                case LohncodePerson.FAK_BidgWohnruhm:
                case LohncodePerson.LV_FZulPfliv:
                case LohncodePerson.jUVG_Versicherung:
                case LohncodePerson.U3_Kinderzulage:
                case LohncodePerson.EO_Verdienstausfall:
                case LohncodePerson.Versicherung_MitSpezKurzarbe:
                    hatAbhängigkeiten = _lohncodeMaHistMappingDao.IstCodeVerwendet(versichId.Value, item.Code.SecureTrim());
                    break;
            }

            Logger.Debug($"Code {item.Code} for {item.Bezeichnung0}-{type} ist verwendet: {hatAbhängigkeiten}");
            return hatAbhängigkeiten;
        }

        /// <summary>
        /// Takes the insurance id from hist.FkVersicherung and otherwise follows the entity
        /// overload: first-letter mapping entries, then the history rows for those ids, filtered to
        /// entries active at the payroll date and grouped per employee. The type parameter is
        /// unused here as well.
        /// </summary>
        public Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>> FindWhoIsUsingCodeFromCurrentTimeline(
            LohncodePerson type,
            IDynVers item, VersHistory hist)
        {
            var versichId = hist?.FkVersicherung;
            if (versichId == null)
                return new Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>>();

            var lohncodes = _lohncodeMaHistMappingDao.GetEntriesWhereFirstLetterOfCode(versichId.Value, item.Code.SecureTrim());
            var lohncodePKs = lohncodes.Select(x => x.fk_lchist).Distinct();

            var data = _lohncodeHistoryDao.GetList()
                .Where(x => lohncodePKs.Contains(x.Id))
                .GroupBy(p => p.fk_mitarbeiter, p => p,
                    (key, value) =>
                        new
                        {
                            mitarbeiter = key,
                            lohncodeHist = value.Where(x => Lohnlauf.Abrechnungsdatum.InRange(x.Von, x.Bis)).ToList()
                        })
                .OrderBy(x => x.mitarbeiter.PersNr)
                .Where(x => x.lohncodeHist.Any())
                .ToDictionary(x => x.mitarbeiter, x => x.lohncodeHist);

            return data;
        }

        /// <summary>
        /// Same as the entity PG search: item.PG is read without a null check, and the pipeline
        /// keeps only employees who have an entry active at Lohnlauf.Abrechnungsdatum.
        /// </summary>
        public Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>> FindWhoIsUsingPGAndWhenFromCurrentTimeline(
            VersicherungModel model,
            FirmaVersicherungData item)
        {
            var pgs = _lohncodeMaHistMappingDao.GetEntriesWherePGUsed(model, item.PG.SecureTrim());
            var lohncodePKs = pgs.Select(x => x.fk_lchist).Distinct();
            var data = _lohncodeHistoryDao.GetList()
                .Where(x => lohncodePKs.Contains(x.Id))
                .GroupBy(p => p.fk_mitarbeiter, p => p,
                    (key, value) =>
                        new
                        {
                            mitarbeiter = key,
                            lohncodeHist = value.Where(x => Lohnlauf.Abrechnungsdatum.InRange(x.Von, x.Bis)).ToList()
                        })
                .OrderBy(x => x.mitarbeiter.PersNr)
                .Where(x => x.lohncodeHist.Any())
                .ToDictionary(x => x.mitarbeiter, x => x.lohncodeHist);

            return data;
        }

        /// <summary>
        /// A single static logger shared by every instance; it receives the debug lines each check
        /// writes.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
