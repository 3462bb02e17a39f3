/*
 * Serves canton rows (sal_kantone) as a display list, as lookups by abbreviation or by FK_Kanton,
 * and as maps from FK_Kanton to formatted text or abbreviation. Every map comes from
 * FillKantonenDictionary, which reads all canton rows from a given session and turns each row into
 * one key/value pair through a small renderer. The display list is stored in _formattedKantonen on
 * the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.Dao {
    [Singleton]
    public class KantonDao : BaseDao<sal_kantone, int> {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private List<string> _formattedKantonen;

        private readonly Dictionary<string, sal_kantone> _kantonenKuerzelMap;

        private readonly Dictionary<int, sal_kantone> _kantonenIndexMap;

        private readonly Dictionary<int, string> _formattedKantonenMap;

        private readonly Dictionary<int, string> _formattedKantonenKurzMap;

        public override int GetNextKey(object arg) {
            // Next free key is the highest FK_Kanton plus one, e.g. 26 gives 27.
            return new XPQuery<sal_kantone>(XpoDefault.Session).Max(kt => kt.FK_Kanton) + 1;
        }

        /// <summary>
        /// Built once from all rows of XpoDefault.Session; later calls return the same list
        /// instance, so a caller that changes it changes it for every caller.
        /// </summary>
        public List<string> GetFormattedKantonen() {
            if (_formattedKantonen != null) {
                return _formattedKantonen;
            }

            var result = new XPQuery<sal_kantone>(XpoDefault.Session).ToList();
            _formattedKantonen = new List<string>(result.Count);
            foreach (var kt in result) {
                _formattedKantonen.Add(FormatKanton(kt));
            }

            return _formattedKantonen;
        }

        public string FormatKanton(sal_kantone kt) {
            // For example Kanton_kurz "ZH" and Kanton_text "Zürich" give "ZH (Zürich)"; a null
            // canton gives an empty string.
            return kt == null ? string.Empty : Helper.SecureTrim(kt.Kanton_kurz) + " (" + Helper.SecureTrim(kt.Kanton_text) + ")";
        }

        /// <summary>
        /// Null or empty returns null without a query; keys are the stored Kanton_kurz values
        /// matched case-sensitively, and an unknown abbreviation also gives null.
        /// </summary>
        public sal_kantone GetKanton(string kuerzel) {
            if (string.IsNullOrEmpty(kuerzel)) {
                return null;
            }
            GetKantonKuerzelMap().TryGetValue(kuerzel, out var kt);
            return kt;
        }
        public Dictionary<string, sal_kantone> GetKantonKuerzelMap() {
            return GetKantonKuerzelMap(XpoDefault.Session);
        }

        public Dictionary<string, sal_kantone> GetKantonKuerzelMap(Session session) {
            KeyValuePair<string, sal_kantone> Renderer(sal_kantone kt) {
                return new KeyValuePair<string, sal_kantone>(kt.Kanton_kurz, kt);
            }

            return FillKantonenDictionary(session, _kantonenKuerzelMap, Renderer);
        }

        /// <summary>
        /// The index is FK_Kanton, not a position in a list.
        /// </summary>
        public sal_kantone GetKanton(int index) {
            GetKantonIndexMap().TryGetValue(index, out var kt);
            return kt;
        }

        public Dictionary<int, sal_kantone> GetKantonIndexMap() {
            return GetKantonIndexMap(XpoDefault.Session);
        }

        public Dictionary<int, sal_kantone> GetKantonIndexMap(Session session) {
            KeyValuePair<int, sal_kantone> Renderer(sal_kantone kt) {
                return new KeyValuePair<int, sal_kantone>(kt.FK_Kanton, kt);
            }
            return FillKantonenDictionary(session, _kantonenIndexMap, Renderer);
        }

        public Dictionary<int, string> GetFormattedKantonMap() {
            return GetFormattedKantonMap(XpoDefault.Session);
        }

        public Dictionary<int, string> GetFormattedKantonKuerzelMap() {
            KeyValuePair<int, string> Renderer(sal_kantone kt) {
                return new KeyValuePair<int, string>(kt.FK_Kanton, Helper.SecureTrim(kt.Kanton_kurz));
            }

            // The session is disposed on return, but the map holds only ints and strings, so
            // nothing in it depends on that session.
            using (var session = new Session()) {
                return FillKantonenDictionary(session, _formattedKantonenKurzMap, Renderer);
            }
        }

        public Dictionary<int, string> GetFormattedKantonMap(Session session) {
            return FillKantonenDictionary(session, _formattedKantonenMap, kt => new KeyValuePair<int, string>(kt.FK_Kanton, FormatKanton(kt)));
        }

        /// <summary>
        /// A non-null dict is returned unchanged. Otherwise, every row of the session is passed to
        /// the renderer and added to a new dictionary. Add throws ArgumentException on a duplicate
        /// key, e.g. two rows sharing one Kanton_kurz.
        /// </summary>
        private static Dictionary<K, V> FillKantonenDictionary<K, V>(Session session, Dictionary<K, V> dict, Func<sal_kantone, KeyValuePair<K, V>> renderer) {
            if (dict != null) {
                return dict;
            }

            var result = new XPQuery<sal_kantone>(session).ToList();

            dict = new Dictionary<K, V>(result.Count);
            foreach (var kt in result) {
                var pair = renderer(kt);
                dict.Add(pair.Key, pair.Value);
            }

            return dict;
        }
    }
}
