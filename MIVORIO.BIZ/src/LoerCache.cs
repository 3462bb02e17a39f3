/*
 * Holds lookup data in two layers: string-keyed entries in the process-wide MemoryCache.Default,
 * each with a sliding expiration of 180 seconds by default, and static single-slot fields that
 * keep only the most recently loaded employee, position and insurance mappings. A single-slot
 * accessor returns its held object when the requested key matches and otherwise loads from the
 * data layer and replaces it. Salaer and FZus build dictionaries on a miss and store them in
 * MemoryCache. GetLcMappings and both GetVersHist overloads return null until SetLcMappingCache
 * has been called. DeleteStelleCache clears the fields, DeleteCalcCache clears
 * MemoryCache.Default, and DeleteAllCache does both and also resets the run key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using Payroll.Model;
using Commons;

namespace MIVORIO.BIZ;

public static class LoerCache
{
    private const bool Aktiv = true;
    /// <summary>
    /// Stays NOT_SET until the setter assigns it or the first LohnlaufKey read copies the run's
    /// type.
    /// </summary>
    private static Lohnlauf.LohnlaufTyp _lohnlaufTyp = Lohnlauf.LohnlaufTyp.NOT_SET;
    /// <summary>
    /// Zero means not loaded, so the next LohnlaufKey read queries the current run again;
    /// DeleteAllCache and DeleteCache reset it.
    /// </summary>
    private static int _llKey;
    private static sal_mitarbeiter _mitarbeiterClass;
    private static MIVORIO.BIZ.Model.PersStruct _persStruct;
    private static MIVORIO.BIZ.Model.StelleStruct _stelleStruct;
    private static sal_xxmitarbeiterstelle _stelleClass;
    /// <summary>
    /// Holds the dictionary from the latest Salaer call; the same instance is also stored in
    /// MemoryCache under "Salaer" plus the position key.
    /// </summary>
    private static Dictionary<SalaryKey, double> _salaerCache;
    /// <summary>
    /// While null, GetLcMappings and both GetVersHist overloads return null.
    /// </summary>
    private static LohncodeMappingsCache _lohncodeMappingsCache;

    /// <summary>
    /// Clears only the static fields, so the next accessor call reloads from the data layer;
    /// MemoryCache entries, _llKey and _lohnlaufTyp are kept.
    /// </summary>
    public static void DeleteStelleCache()
    {
        _mitarbeiterClass = null;
        _stelleClass = null;
        _salaerCache = null;
        _persStruct = null;
        _stelleStruct = null;
        _lohncodeMappingsCache = null;
    }

    /// <summary>
    /// Replaces any earlier mappings; the constructor loads insurance history for the current
    /// Lohnlauf.Abrechnungsdatum right away.
    /// </summary>
    public static void SetLcMappingCache(MIVORIO.BIZ.Model.LohncodeHistMappingModel model)
    {
        _lohncodeMappingsCache = new LohncodeMappingsCache(model);
    }

    public static MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry GetLcMappings(Commons.LohncodePerson lcp)
    {
        return _lohncodeMappingsCache?.Get(lcp);
    }

    public static sal_versicherungenHist GetVersHist(MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry lc)
    {
        return _lohncodeMappingsCache?.GetVersicherungenHist(lc);
    }

    public static sal_versicherungenHist GetVersHist(int versId)
    {
        return _lohncodeMappingsCache?.GetVersicherungenHist(versId);
    }

    /// <summary>
    /// Returns true only if the entry exists and is a T; a missing or expired key yields null,
    /// which fails the type test, so value becomes default(T).
    /// </summary>
    public static bool TryGetValue<T>(string key, out T value)
    {
        var o = GetCache(key);
        if (o is T)
        {
            var t = (T)o;
            value = t;
            return true;
        }
        value = default(T);
        return false;
    }

    public static object GetCache(string key)
    {
        return MemoryCache.Default[key];
    }

    /// <summary>
    /// The flag lives in MemoryCache, so once it expires or DeleteCalcCache or
    /// DeleteCache("Salaer") removes it, the next read recreates it as true.
    /// </summary>
    public static bool SalaerCacheAktiv
    {
        get
        {
            //Aktiv oder nicht
            if (GetCache("SalaerAktiv") == null)
            {
                SetCache("SalaerAktiv", true, 180);
            }

            return Convert.ToBoolean(GetCache("SalaerAktiv"));
        }
        set => SetCache("SalaerAktiv", value, 180);
    }

    /// <summary>
    /// Removes every entry in MemoryCache.Default, including entries other callers stored and the
    /// SalaerAktiv flag.
    /// </summary>
    public static void DeleteCalcCache()
    {
        var cache = MemoryCache.Default;
        // ToList takes a snapshot first, so removing items does not alter the sequence being
        // iterated.
        cache.ToList().ForEach(a => cache.Remove(a.Key));
    }

    public static void DeleteAllCache()
    {
        //Alles weg
        _llKey = 0;
        DeleteCalcCache();
        DeleteStelleCache();
    }

    /// <summary>
    /// Prefix match, so DeleteCache("Salaer") removes "Salaer12" and also "SalaerAktiv"; it resets
    /// _llKey as well.
    /// </summary>
    public static void DeleteCache(string startwith)
    {
        _llKey = 0;
        var cache = MemoryCache.Default;
        var caches = cache.ToList().Where(i => i.Key.StartsWith(startwith)).ToList();
        foreach (var item in caches)
        {
            cache.Remove(item.Key);
        }
    }

    /// <summary>
    /// Set overwrites an existing key, and each access restarts the sliding timer; returns data so
    /// a caller can store and use a value in one expression.
    /// </summary>
    public static object SetCache(string key, object data, int sec = 180)
    {
        var cache = MemoryCache.Default;
        var policy = new CacheItemPolicy { SlidingExpiration = TimeSpan.FromSeconds(sec) };
        cache.Set(key, data, policy);
        return data;
    }

    public static Lohnlauf.LohnlaufTyp LohnlaufTyp
    {
        get => _lohnlaufTyp;
        set => _lohnlaufTyp = value;
    }

    /// <summary>
    /// Loaded lazily from Lohnlauf.AktuellerLL whenever _llKey is zero.
    /// </summary>
    public static int LohnlaufKey
    {
        get
        {
            if (_llKey == 0)
            {
                sal_firmaLohnlaeufe ll = Lohnlauf.AktuellerLL;
                _llKey = ll.Id;
                // A type already given through the LohnlaufTyp setter wins over the run's own
                // type.
                if (_lohnlaufTyp == Lohnlauf.LohnlaufTyp.NOT_SET)
                {
                    _lohnlaufTyp = (Lohnlauf.LohnlaufTyp)ll.lohnlauftyp;
                }
            }
            return _llKey;
        }
    }

    /// <summary>
    /// Example: Salaer(12, 5) reads "Salaer12"; if the flag is on and the dictionary has entries,
    /// it is reused, otherwise it is rebuilt from Salaer.Data(12) and stored, and then (12, 5) is
    /// looked up, giving 0.0 when absent. With the flag off, every call rebuilds and stores again.
    /// </summary>
    public static double Salaer(int stelle, int sortkey)
    {
        var key = $"Salaer{stelle}";
        var o = GetCache(key);
        var cacheAktiv = SalaerCacheAktiv;

        if (o != null && cacheAktiv)
        {
            _salaerCache = (Dictionary<SalaryKey, double>)o;
        }
        else
        {
            _salaerCache = new Dictionary<SalaryKey, double>();
        }

        // An empty cached dictionary is also rebuilt, so a position with no salary data is queried
        // on every call.
        if (!cacheAktiv || _salaerCache.IsNullOrEmpty())
        {
            //SalaerKeys angelegt werden
            foreach (var salaerKey in MIVORIO.BIZ.Salaer.Data(stelle))
            {
                // The key takes the position from each record rather than the stelle argument, and
                // Dictionary.Add throws if two records share a position and Sortkey.
                _salaerCache.Add(new SalaryKey(salaerKey.Key.fk_mastelle.Key_MaStelle, salaerKey.Key.Sortkey), salaerKey.Value);
            }

            SetCache(key, _salaerCache);
        }

        var salaryKey = new SalaryKey(stelle, sortkey);
        if (_salaerCache.TryGetValue(salaryKey, out var wert))
        {
            return wert;
        }

        return 0.0;
    }

    /// <summary>
    /// Single slot: alternating between two positions reloads on every call.
    /// </summary>
    public static sal_xxmitarbeiterstelle StellenData(int stelle)
    {
        if (_stelleClass != null && _stelleClass.Key_MaStelle == stelle)
        {
            return _stelleClass;
        }

        _stelleClass = MitarbeiterStelle.DataClass(stelle);
        return _stelleClass;
    }

    /// <summary>
    /// Same single-slot pattern as StellenData, keyed by key_mitarbeiter.
    /// </summary>
    public static sal_mitarbeiter MitarbeiterData(int persKey)
    {
        if (_mitarbeiterClass != null && _mitarbeiterClass.key_mitarbeiter == persKey)
        {
            return _mitarbeiterClass;
        }

        _mitarbeiterClass = Mitarbeiter.DataClass(persKey);
        return _mitarbeiterClass;
    }

    /// <summary>
    /// Kept apart from _mitarbeiterClass, so both may hold different persons at once.
    /// </summary>
    public static MIVORIO.BIZ.Model.PersStruct MitarbeiterStruct(int persKey)
    {
        if (_persStruct != null && _persStruct.Key_mitarbeiter == persKey)
        {
            return _persStruct;
        }

        _persStruct = Mitarbeiter.Data(persKey);
        return _persStruct;
    }

    public static MIVORIO.BIZ.Model.StelleStruct StelleStruct(int stellenKey)
    {
        if (_stelleStruct != null && _stelleStruct.Key_MaStelle == stellenKey)
        {
            return _stelleStruct;
        }

        _stelleStruct = MitarbeiterStelle.DataStruct(stellenKey);
        return _stelleStruct;
    }

    /// <summary>
    /// The dictionary is loaded through a short-lived XPO Session and reused until it expires; keys
    /// it lacks yield 0.
    /// </summary>
    public static double FZus(int key)
    {
        var dict = (Dictionary<int, double>)GetCache("FZusDict");
        if (dict == null)
        {
            using (var session = new DevExpress.Xpo.Session())
            {
                dict = FirmaZusatzFelder.DictWert(session);
                SetCache("FZusDict", dict);
            }
        }

        if (dict.TryGetValue(key, out var wert))
        {
            return wert;
        }

        return 0;
    }

    /// <summary>
    /// Value equality on both ints lets a freshly built key in Salaer find an entry added earlier.
    /// </summary>
    private class SalaryKey
    {
        internal SalaryKey(int stelleKey, int sortKey)
        {
            StelleKey = stelleKey;
            SortKey = sortKey;
        }

        private int StelleKey { get; }
        private int SortKey { get; }

        public override bool Equals(object obj)
        {
            if (obj != null)
            {
                return StelleKey.Equals(((SalaryKey)obj).StelleKey) && SortKey.Equals(((SalaryKey)obj).SortKey);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // XOR makes (12, 5) and (5, 12) share hash 9; Equals still tells them apart.
            return StelleKey.GetHashCode() ^ SortKey.GetHashCode();
        }
    }

    /// <summary>
    /// Holds the first mapping entry for each of ten insurance categories, plus their history rows
    /// looked up by entry and by insurance key.
    /// </summary>
    private class LohncodeMappingsCache
    {
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _ahv;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _uvg;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _bvg;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _bvg2;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _pk;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _kk;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _ktg1;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _ktg2;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _uvgz1;
        private readonly MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry _uvgz2;

        private readonly Dictionary<MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry, sal_versicherungenHist> _versHistory = new();
        private readonly Dictionary<int, sal_versicherungenHist> _versHistoryById = new();

        /// <summary>
        /// With a null model every entry stays null and both dictionaries stay empty, so lookups
        /// return null or fall back to the database.
        /// </summary>
        internal LohncodeMappingsCache(MIVORIO.BIZ.Model.LohncodeHistMappingModel model)
        {
            if (model == null)
            {
                return;
            }

            // FirstOrDefault keeps only the first match and gives null when the category has none.
            _ahv = model.FindByVersCtrl(Commons.LohncodePerson.VERS_AHV).FirstOrDefault();
            AddVersHistory(_ahv);

            _uvg = model.FindByVersCtrl(Commons.LohncodePerson.VERS_UVG).FirstOrDefault();
            AddVersHistory(_uvg);

            _bvg = model.FindByVersCtrl(Commons.LohncodePerson.VERS_BVG).FirstOrDefault();
            AddVersHistory(_bvg);

            _bvg2 = model.FindByVersCtrl(Commons.LohncodePerson.VERS_BVG2).FirstOrDefault();
            AddVersHistory(_bvg2);

            _pk = model.FindByVersCtrl(Commons.LohncodePerson.VERS_PK).FirstOrDefault();
            AddVersHistory(_pk);

            _ktg1 = model.FindByVersCtrl(Commons.LohncodePerson.VERS_KTG1).FirstOrDefault();
            AddVersHistory(_ktg1);

            _ktg2 = model.FindByVersCtrl(Commons.LohncodePerson.VERS_KTG2).FirstOrDefault();
            AddVersHistory(_ktg2);

            _kk = model.FindByVersCtrl(Commons.LohncodePerson.VERS_KK).FirstOrDefault();
            AddVersHistory(_kk);

            _uvgz1 = model.FindByVersCtrl(Commons.LohncodePerson.VERS_UVGZ1).FirstOrDefault();
            AddVersHistory(_uvgz1);

            _uvgz2 = model.FindByVersCtrl(Commons.LohncodePerson.VERS_UVGZ2).FirstOrDefault();
            AddVersHistory(_uvgz2);
        }

        /// <summary>
        /// Entries without an insurance key are skipped; when two entries share a key, the by-id
        /// dictionary keeps the history of the first.
        /// </summary>
        private void AddVersHistory(MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry entry)
        {
            if (entry?.FkVersicherung?.key_versicherung == null)
            {
                return;
            }

            var vers = VersicherungsHistory.GetActualData(entry.FkVersicherung.key_versicherung, Lohnlauf.Abrechnungsdatum);

            if (!_versHistory.ContainsKey(entry))
            {
                _versHistory.Add(entry, vers);
            }


            if (!_versHistoryById.ContainsKey(entry.FkVersicherung.key_versicherung))
            {
                _versHistoryById.Add(entry.FkVersicherung.key_versicherung, vers);
            }
        }

        /// <summary>
        /// Misses are loaded at the current Abrechnungsdatum but not stored, so each repeated miss
        /// queries again.
        /// </summary>
        public sal_versicherungenHist GetVersicherungenHist(int? versId)
        {
            if (!versId.HasValue)
            {
                return null;
            }

            if (!_versHistoryById.TryGetValue(versId.Value, out var vers))
            {
                //aus db laden
                return VersicherungsHistory.GetActualData(versId.Value, Lohnlauf.Abrechnungsdatum);
            }

            return vers;
        }

        /// <summary>
        /// A miss loads by FkVersicherung.Id and, like the id overload, is not added to the cache.
        /// </summary>
        public sal_versicherungenHist GetVersicherungenHist(MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry entry)
        {
            if (entry?.FkVersicherung == null)
            {
                return null;
            }

            if (!_versHistory.TryGetValue(entry, out var vers))
            {
                //aus db laden
                return VersicherungsHistory.GetActualData(entry.FkVersicherung.Id, Lohnlauf.Abrechnungsdatum);
            }

            return vers;
        }

        public MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry Get(Commons.LohncodePerson lcp)
        {
            // VERS_UVG_LUMP_SUM shares the UVG entry; any value not listed returns null.
            return lcp switch
            {
                Commons.LohncodePerson.VERS_AHV => _ahv,
                Commons.LohncodePerson.VERS_UVG or 
                    Commons.LohncodePerson.VERS_UVG_LUMP_SUM => _uvg,
                Commons.LohncodePerson.VERS_BVG => _bvg,
                Commons.LohncodePerson.VERS_PK => _pk,
                Commons.LohncodePerson.VERS_KTG1 => _ktg1,
                Commons.LohncodePerson.VERS_KK => _kk,
                Commons.LohncodePerson.VERS_UVGZ1 => _uvgz1,
                Commons.LohncodePerson.VERS_BVG2 => _bvg2,
                Commons.LohncodePerson.VERS_UVGZ2 => _uvgz2,
                Commons.LohncodePerson.VERS_KTG2 => _ktg2,
                _ => null
            };
        }
    }
}
