/*
 * Gives any MDO type a shared set of load, save and delete operations over a caller-supplied XPO
 * Session, logging each call at debug level. The caller owns the session: none of these methods
 * commits or disposes it. Deletes depend on the object. Objects implementing ISoftDeleteable are
 * only flagged and saved. All other objects are removed through the session.
 */
using Commons.API.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Commons.DAL
{
    public abstract class BaseDao<MDO> : IDao<MDO> where MDO : IMdo
    {
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public List<MDO> GetAll(Session session)
        {
            Logger.Debug($"Loading All of {typeof(MDO)}");
            // Reads every persisted object of the type with no criteria; objects flagged Deleted
            // by a soft delete are not filtered out here.
            return new XPCollection<MDO>(session).ToList();
        }
        public MDO Get(Session session, int id)
        {
            Logger.Debug($"Loading {typeof(MDO)} by Id:{id}");
            return session.GetObjectByKey<MDO>(id);
        }
        public Task<MDO> GetAsync(Session session, int id, CancellationToken cancellationToken)
        {
            Logger.Debug($"Async Loading {typeof(MDO)} by Id:{id}");
            return session.GetObjectByKeyAsync<MDO>(id, cancellationToken);
        }
        public async Task<List<MDO>> GetAllAsync(Session session, CriteriaOperator criteriaOperator,
            CancellationToken cancellationToken)
        {
            // A null criteria loads the whole table; the flag only changes the log text.
            var loadMessage = criteriaOperator == null ? "ALL" : "PART OF";
            Logger.Debug($"Async Loading {loadMessage} of {typeof(MDO)}");
            // Passes no sorting and 0 as the top-records count, then casts the untyped results
            // back to MDO.
            return (await session.GetObjectsAsync(session.GetClassInfo<MDO>(), criteriaOperator, null, 0, false, false,
                    cancellationToken))
                .Cast<MDO>().ToList();
        }
        public void Save(Session session, MDO mdo)
        {
            Logger.Debug($"Saving {typeof(MDO)} Id:{mdo.Id}");
            session.Save(mdo);
        }
        public void Save(Session session, List<MDO> mdos)
        {
            // The whole list of ids is joined into one log line, so a long list gives a long
            // message.
            Logger.Debug($"Saving list of {typeof(MDO)} by Ids:{string.Join(",", mdos.Select(x => x.Id))}");
            session.Save(mdos);
        }
        public void Delete(Session session, MDO mdo)
        {
            // A soft-deleteable object keeps its row: Deleted is set to true and the object is
            // saved instead of removed. None of this class's read methods skip such rows.
            if (mdo is ISoftDeleteable deletableMdo)
            {
                Logger.Debug($"Soft deleting {typeof(MDO)} Id:{mdo.Id}");
                deletableMdo.Deleted = true;
                session.Save(mdo);
                return;
            }
            Logger.Debug($"Hard deleting {typeof(MDO)} Id:{mdo.Id}");

            session.Delete(mdo);
        }
    }
}
