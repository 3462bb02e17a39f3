/*
 * Deletes the QstNebenbesch header records for a mitarbeiterId, together with their item records.
 * Each method loads the headers through QstNebenbeschDao, then loads the items for those header
 * ids through QstNebenbeschItemDao, and deletes the items before the headers. The methods that
 * create their own UnitOfWork commit, or log, roll back and rethrow on failure. The Session
 * overload leaves committing to its caller.
 */
using System;
using MIVORIO.BIZ.Mdo;
using Commons;
using DevExpress.Xpo;
using System.Linq;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{

    [Singleton]
    public class NebenbeschService
    {
        private readonly QstNebenbeschDao _qstNebenbeschDao;
        private readonly QstNebenbeschItemDao _qstNebenbeschItemDao;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();


        public NebenbeschService(QstNebenbeschDao qstNebenbeschDao, QstNebenbeschItemDao qstNebenbeschItemDao)
        {
            _qstNebenbeschItemDao = qstNebenbeschItemDao;
            _qstNebenbeschDao = qstNebenbeschDao;
        }

        /// <summary>
        /// Narrows the delete to one mitarbeiterId and one llId. When no header is found, no items
        /// are loaded and the item delete receives an empty list.
        /// </summary>
        public void DeleteByMitarbeiterAndLohnlauf(int mitarbeiterId, int llId)
        {
            using (var uow = new UnitOfWork())
            {
                var qstNB = _qstNebenbeschDao.Get(uow, mitarbeiterId, llId);
                var qstItems = new System.Collections.Generic.List<sal_qstnebenbeschitem>();
                if (qstNB != null)
                {
                    qstItems = _qstNebenbeschItemDao.Get(uow, qstNB.Id.AsList()).ToList();
                }

                try
                {
                    // Items are deleted before their header, so no item row is left referring to a
                    // removed header.
                    uow.Delete(qstItems);
                    _qstNebenbeschDao.Delete(uow, qstNB);

                    uow.CommitTransaction();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, ex.Message);
                    // Rolling back also undoes the item deletes, so a failure leaves both sets of
                    // rows in place before the exception is passed on.
                    uow.RollbackTransaction();

                    throw ex;
                }
            }
        }

        /// <summary>
        /// Runs inside the caller's session and does not commit; the deletes take effect only when
        /// the caller commits that session.
        /// </summary>
        public void DeleteByMitarbeiterId(int mitarbeiterId, Session session)
        {
            var qstNebenBesch = _qstNebenbeschDao.Get(session, mitarbeiterId);
            var qstNebenBeschItems = _qstNebenbeschItemDao.Get(session, qstNebenBesch?.Select(x => x.Id).ToList());

            session.Delete(qstNebenBeschItems);
            session.Delete(qstNebenBesch);
        }

        public void DeleteByMitarbeiterId(int mitarbeiterId)
        {
            using (var uow = new UnitOfWork())
            {
                var qstNebenBesch = _qstNebenbeschDao.Get(uow, mitarbeiterId);
                var qstNebenBeschItems = _qstNebenbeschItemDao.Get(uow, qstNebenBesch?.Select(x => x.Id).ToList());

                try
                {
                    // Item rows are removed before their header rows, the same order the other
                    // overloads use.
                    uow.Delete(qstNebenBeschItems);
                    uow.Delete(qstNebenBesch);

                    uow.CommitTransaction();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, ex.Message);
                    uow.RollbackTransaction();

                    throw;
                }
            }
        }
    }
}
