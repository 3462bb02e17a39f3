using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
// ReSharper disable UnusedMember.Global

namespace Commons.API.DAL
{
    /// <summary>
    /// Data Access Object
    /// </summary>
    public interface IDao<MDO> where MDO : IMdo
    {
        /// <summary>
        /// Returns a Mdo.
        /// </summary>
        MDO Get(Session session, int id);

        /// <summary>
        /// Returns all Mdos.
        /// </summary>
        List<MDO> GetAll(Session session);

        /// <summary>
        /// Returns a Mdo async.
        /// </summary>
        Task<MDO> GetAsync(Session session, int id, CancellationToken cancellationToken);

        /// <summary>
        /// Returns all Mdos async.
        /// </summary>
        Task<List<MDO>> GetAllAsync(Session session, CriteriaOperator criteriaOperator = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Saving takes the caller's XPO session, so commit and transaction scope stay with the
        /// caller, not with the DAO.
        /// </summary>
        void Save(Session session, MDO mdo);
        /// <summary>
        /// The list overload saves several records through the same session as the single-record
        /// overload.
        /// </summary>
        void Save(Session session, List<MDO> mdos);
        void Delete(Session session, MDO mdo);
    }    
}
