/*
 * Reads the current company's additional fields (sal_firmazusatzfelder) by field number. Numbers
 * up to 30 form the reserved standard range and higher numbers the free range. Each query filters
 * on the company id from SessionManager.Current.Firma. DictWert returns all of the company's field
 * values keyed by field number.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Commons;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Connection;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Summary description for FirmaZusatzFelder.
    /// </summary>
    public class FirmaZusatzFelder
    {
        /// <summary>
        /// Boundary between the ranges: ReservedData takes numbers &lt;= 30 and FreeData takes
        /// numbers &gt; 30, so field 31 is the first free one.
        /// </summary>
        private const int _reservedUpperRange = 30;

        /// <summary>
        /// Queries the default session for the current company and field number and returns the
        /// first match, or null when none exists.
        /// </summary>
        public sal_firmazusatzfelder ByKey(int key)
        {
            var xpq = new XPCollection<sal_firmazusatzfelder>(XpoDefault.Session) { Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma} && key.zusatzfeldnr == {key}") };
            xpq.Reload();

            return xpq.FirstOrDefault();
        }
        /// <summary>
        /// Alle Datensätze mit den vorbelegten Firmenstandardfeldern
        /// </summary>
        /// <returns></returns>
        public XPCollection<sal_firmazusatzfelder> ReservedData(Session session)
        {
            // The collection is not reloaded here; XPO loads it when it is first accessed.
            var xPCollection = new XPCollection<sal_firmazusatzfelder>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma} && key.zusatzfeldnr <= {_reservedUpperRange}"),
                Sorting = { new SortProperty("key.zusatzfeldnr", DevExpress.Xpo.DB.SortingDirection.Ascending) },
            };
            return xPCollection;
        }

        /// <summary>
        /// Alle Datensätze mit den frei definierbaren Feldern
        /// </summary>
        /// <returns></returns>
        public XPCollection<sal_firmazusatzfelder> FreeData(Session session)
        {
            var xPCollection = new XPCollection<sal_firmazusatzfelder>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma} && key.zusatzfeldnr > {_reservedUpperRange}"),
                Sorting = { new SortProperty("key.zusatzfeldnr", DevExpress.Xpo.DB.SortingDirection.Ascending) },
            };

            return xPCollection;
        }

        /// <summary>
        /// Werte aller Zusatzfelder der aktuellen Firma nach Feldnummer
        /// </summary>
        /// <param name="session"></param>
        public static Dictionary<int, double> DictWert(Session session = null)
        {
            // Without a caller session the default session is used.
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var xPCollection = new XPCollection<sal_firmazusatzfelder>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma}")
            };
            xPCollection.Reload();

            // A null value is mapped to 0; ToDictionary throws if two rows share a zusatzfeldnr.
            return xPCollection.ToDictionary(i => i.key.zusatzfeldnr, i => i.wert ?? 0);
        }
    }
}
