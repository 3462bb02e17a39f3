/*
 * Maintains currencies (sal_waehrungen): lookups by key, ISO code, kuerzel or default flag, soft
 * deletion, display labels, and the import of exchange rates. Import walks the rate list in one
 * session. For each rate, it updates every currency whose kuerzel equals the rate's currency with
 * the rate, four names and a unit parsed from a text value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
 
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    public class Waehrung : Basis
    {
        /// <summary>
        ///     Import der Währungen vom ES
        /// </summary>
        /// <param name="exchangeRates"></param>
        public void Import(List<ExchangeRate> exchangeRates)
        {
            // One session serves all rates, which are applied in list order. A parse failure in
            // one rate stops the rest.
            using (var session = new Session())
                exchangeRates.ForEach(x => Update(session, x));
        }

        public List<sal_waehrungen> GetList(Session session)
        {
            var xpCollection = new XPCollection<sal_waehrungen>(session);
            // Soft-deleted currencies are left out.
            xpCollection.Criteria = CriteriaOperator.Parse("deleted = 0");
            return xpCollection.ToList();
        }
        
        public sal_waehrungen ByPk(Session session, int pk)
        {
            return session.GetObjectByKey<sal_waehrungen>(pk);
        }
        
        /// <summary>
        /// General Method for deleting certain sal_waehrungen entry    
        /// </summary>
        /// <param name="pk"></param>
        public void Delete(int pk)
        {
            using (var session = new Session())
            {
                var waehrung = ByPk(session, pk);
                // An unknown key does nothing. Otherwise the row stays and only the deleted flag
                // is set, which hides it from GetList.
                if (waehrung == null) return;
                waehrung.deleted = true;
                waehrung.Save();
            }
        }


        public virtual sal_waehrungen ByISOCode(string code, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            var col = new XPCollection<sal_waehrungen>(session);
            // SingleOrDefault returns null when no currency matches and throws when more than one
            // has the code.
            col.Criteria = CriteriaOperator.Parse("isocode == ?", code);

            return col.SingleOrDefault();
        }

        #region Helper

        public static int GetKeyFromKuerzel(string Code)
        {
            var xpc = new XPCollection<sal_waehrungen>(XpoDefault.Session);
            // Matching ignores case by upper-casing both sides, so Code must not be null. Returns
            // -1 when nothing matches.
            xpc.Criteria = CriteriaOperator.Parse("Upper(kuerzel) = ?", Code.ToUpper());
            xpc.Reload();

            return xpc.FirstOrDefault()?.key_waehrung ?? -1;
        }

        public static int GetVorgabe()
        {
            var xpc = new XPCollection<sal_waehrungen>(XpoDefault.Session);
            // Returns the first currency flagged as default, or -1 when none is.
            xpc.Criteria = CriteriaOperator.Parse("Vorgabe == true");
            xpc.Reload();

            return xpc.FirstOrDefault()?.key_waehrung ?? -1;
        }

        #endregion
        private void Update(Session session, ExchangeRate rate)
        {
            var col = new XPCollection<sal_waehrungen>(session);
            // Every currency with that kuerzel is updated. A rate without a matching currency
            // changes nothing.
            col.Criteria = CriteriaOperator.Parse("kuerzel == ?", rate.Currency);

            foreach (var w in col)
            {
                w.Kurs = rate.Rate;
                // The four names go to bezeichnung0 through bezeichnung3 in the order DE, FR, IT,
                // EN.
                w.bezeichnung0 = rate.CurrencyNameDE;
                w.bezeichnung1 = rate.CurrencyNameFR;
                w.bezeichnung2 = rate.CurrencyNameIT;
                w.bezeichnung3 = rate.CurrencyNameEN;
                w.Einheit = ExtractEinheit(rate.CurrencyValue, rate.Currency);
                w.Save();
            }
        }


        /// <summary>
        /// Reads the unit from the leading number of the text value; for example, "100 JPY" gives
        /// 100. Null or empty text, or text made only of spaces, gives null.
        /// </summary>
        private double? ExtractEinheit(string currencyValue, string currencyCode)
        {
            if (currencyValue.IsNullOrEmpty()) return null;

            var arr = currencyValue.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.GetLength(0) <= 0) return null;

            double value;
            // Parsing uses the invariant culture, so a dot is the decimal separator. A non-numeric
            // first token throws with the currency code in the message.
            if (!double.TryParse(arr[0], NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                throw new ManagedException(string.Format(Resources.Waehrung_Import_Falsches_Zahlenformat_in__0_, currencyCode));

            return value;
        }

        /// <summary>
        /// Mappt die PK zu <see cref="sal_waehrungen" />
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public static Dictionary<int, sal_waehrungen> Mappings(Session session)
        {
            // Includes deleted currencies, unlike GetList.
            var col = new XPCollection<sal_waehrungen>(session);
            col.Reload();

            return col.ToDictionary(x => x.key_waehrung);
        }

        /// <summary>
        /// Get sal_waehrungen by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static sal_waehrungen Data(int? key)
        {
            return XpoDefault.Session.GetObjectByKey<sal_waehrungen>(key);
        }

        /// <summary>
        /// Get Name of sal_waehrungen by key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="render"></param>
        /// <returns></returns>
        public static string Bezeichnung(int? key, Func<sal_waehrungen, string> render)
        {
            // A null key gives an empty string. render receives whatever Data returns, including
            // null for an unknown key.
            if (key != null) return render(Data(key.Value));
            return string.Empty;
        }

        /// <summary>
        /// Get Name of sal_waehrungen by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Bezeichnung(int? key)
        {
            return Bezeichnung(Data(key));
        }

        /// <summary>
        /// Get Name of sal_waehrungen
        /// </summary>
        /// <param name="waehrung"></param>
        /// <returns></returns>
        public static string Bezeichnung(sal_waehrungen waehrung)
        {
            // Formats the label as "[kuerzel] - name", for example "[CHF] - name". A null currency
            // or an empty kuerzel gives an empty string.
            if (!string.IsNullOrEmpty(waehrung?.kuerzel)) return "[" + waehrung.kuerzel.SecureTrim() + "] - " + I18nUtils.GetBezeichnung(waehrung);
            return string.Empty;
        }
        
        /// <summary>
        /// Takes the next key from DBHelper. When that yields -1, it uses the highest existing key
        /// plus one.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            var rt = -1;

            rt = DBHelper.GetUNIQUEKey("sal_waehrungen");

            if (rt == -1)
                rt = (from t in new XPQuery<sal_waehrungen>(session) select t.key_waehrung).Max() + 1;

            return rt;
        }
    }
}
