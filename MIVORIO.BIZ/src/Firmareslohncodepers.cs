/*
 * Gives access to the company's reserved wage codes stored in sal_firmareslohncodepers, split at
 * code number 5515 into a reserved range and a free range. Both ranges are filtered to the current
 * company and sorted by lohncodenr. Label texts come from the ResLohncodeDynBezDao passed to the
 * constructor. ResCodes passes those texts to the base class to build FirmareslohncodepersCodes
 * entries.
 */
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using System.Collections.Generic;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Summary description for Firmareslohncodepers.
    /// </summary>
    public class Firmareslohncodepers : FirmareslohncodePersDaoBase
    {
        /// <summary>
        /// Boundary between the ranges: ReservedData takes numbers &lt;= 5515 and FreeData takes
        /// numbers &gt; 5515, so 5515 is reserved and 5516 is the first free code.
        /// </summary>
        private const int _reservedUpperRange = 5515;
        private readonly ResLohncodeDynBezDao _resLohncodeDynBezDao;

        public Firmareslohncodepers(ResLohncodeDynBezDao resLohncodeDynBezDao)
        {
            _resLohncodeDynBezDao = resLohncodeDynBezDao;
        }

        /// <summary>
        /// The collection is not reloaded here; XPO loads it when it is first accessed.
        /// </summary>
        public XPCollection<sal_firmareslohncodepers> FreeData(Session session)
        {
            var xPCollection = new XPCollection<sal_firmareslohncodepers>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma} && key.lohncodenr > {_reservedUpperRange}"),
                Sorting = { new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending) },
            };

            return xPCollection;
        }

        public XPCollection<sal_firmareslohncodepers> ReservedData(Session session)
        {
            var xPCollection = new XPCollection<sal_firmareslohncodepers>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma} && key.lohncodenr <= {_reservedUpperRange}"),
                Sorting = { new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending) },
            };
            return xPCollection;
        }

        /// <summary>
        /// Liefert alle Firmeneigenen Standardlohncodes
        /// </summary>
        /// <returns></returns>
        public XPCollection<sal_firmareslohncodepers> Data(Session session = null)
        {
            // Unlike FreeData and ReservedData, this query has no company criterion;
            // DeleteObjectOnRemove makes removals from the collection delete the rows.
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var xPCollection = new XPCollection<sal_firmareslohncodepers>(session)
            {
                Sorting = { new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending) },
                DeleteObjectOnRemove = true
            };
            xPCollection.Reload();

            return xPCollection;
        }

        /// <summary>
        /// Builds a FirmareslohncodeKey from the number and standard company and uses it to fetch a
        /// sal_firmareslohncodepers row in the default session, returning its label.
        /// </summary>
        public static string Data(int nr)
        {
            var q = new FirmareslohncodeKey(nr, Firma.StandardFirmaData());

            return XpoDefault.Session.GetObjectByKey<sal_firmareslohncodepers>(q).GetBezeichnung();
        }

        /// <summary>
        /// Loads the dynamic texts stored for this wage code and lets the base class build the
        /// entries from them.
        /// </summary>
        public IEnumerable<FirmareslohncodepersCodes> ResCodes(int lohncodenr)
        {
            var dynTexts = _resLohncodeDynBezDao.ByLohncode(lohncodenr);
            return base.ResCodes(dynTexts);
        }

        /// <summary>
        /// The code number is shifted by one before the lookup, so codenr 0 reads the text stored
        /// under code 1.
        /// </summary>
        public string GetWertText(int lohncodenr, int codenr)
        {
            return _resLohncodeDynBezDao.ByLohncodeAndCode(lohncodenr, codenr + 1).GetBezeichnung();
        }
    }
}
