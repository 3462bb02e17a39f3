/*
 * Gives access to the company's reserved wage codes (sal_firmareslohncode), split at code number
 * 7515 into a reserved range and a free range. Both ranges are filtered to the current company and
 * sorted by lohncodenr. ResCodes and GetWertText read dynamic label texts through the
 * ResLohncodeDynBezDao passed to the constructor. ResCodes hands those texts to the base class to
 * build the code entries.
 */
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using System.Collections.Generic;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Summary description for Firmareslohncode.
    /// </summary>
    public class Firmareslohncode : FirmareslohncodeDaoBase
    {
        /// <summary>
        /// Boundary between the ranges: ReservedData takes numbers &lt;= 7515 and FreeData takes
        /// numbers &gt; 7515, so 7515 is reserved and 7516 is the first free code.
        /// </summary>
        private const int _reservedUpperRange = 7515;
        private readonly ResLohncodeDynBezDao _resLohncodeDynBezDao;

        public Firmareslohncode(ResLohncodeDynBezDao resLohncodeDynBezDao)
        {
            _resLohncodeDynBezDao = resLohncodeDynBezDao;
        }

        /// <summary>
        /// The collection is not reloaded here; XPO loads it when it is first accessed.
        /// </summary>
        public XPCollection<sal_firmareslohncode> FreeData(Session session)
        {
            var xPCollection = new XPCollection<sal_firmareslohncode>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma == {SessionManager.Current.Firma} && key.lohncodenr > {_reservedUpperRange}"),
                Sorting = { new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending) },
            };

            return xPCollection;
        }

        public XPCollection<sal_firmareslohncode> ReservedData(Session session)
        {
            var xPCollection = new XPCollection<sal_firmareslohncode>(session)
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
        public XPCollection<sal_firmareslohncode> Data(Session session = null)
        {
            // Unlike FreeData and ReservedData, this query has no company criterion;
            // DeleteObjectOnRemove makes removals from the collection delete the rows.
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var xPCollection = new XPCollection<sal_firmareslohncode>(session) { Sorting = { new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending) }, DeleteObjectOnRemove = true };
            xPCollection.Reload();

            return xPCollection;
        }

        /// <summary>
        /// Looks up the code under the standard company in the default session and returns its
        /// label through GetBezeichnung.
        /// </summary>
        public static string Data(int nr)
        {
            var q = new FirmareslohncodeKey(nr, Firma.StandardFirmaData());

            return XpoDefault.Session.GetObjectByKey<sal_firmareslohncode>(q).GetBezeichnung();
        }

        /// <summary>
        /// Loads the dynamic texts stored for this wage code and lets the base class turn them into
        /// FirmareslohncodeCodes entries.
        /// </summary>
        public IEnumerable<FirmareslohncodeCodes> ResCodes(int lohncodenr)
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
