/*
 * Keeps each user's favourite reports, identified by user id and the report's FavoritId Guid.
 * Every method opens a new XPO Session and hands it to ReportFavoritesDao. ToggleFavorit first
 * asks IsFavorit, which uses its own separate session, and then deletes the existing favourite or
 * saves a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using StructureMap;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Service
{
    [SingletonAttribute]
    public class ReportFavoritService
    {
        private readonly ReportFavoritesDao _dao;

        public ReportFavoritService(ReportFavoritesDao dao)
        {
            _dao = dao;
        }

        /// <summary>
        /// The check and the write run in two different sessions: IsFavorit opens and closes its
        /// own before this one acts.
        /// </summary>
        public void ToggleFavorit(int userId, ReportModel model)
        {
            using (var session = new Session())
            {
                if (IsFavorit(userId, model))
                {
                    _dao.Delete(session, userId, model.FavoritId);
                }
                else
                {
                    _dao.Save(session, userId, model.FavoritId);
                }
            }
        }

        public bool IsFavorit(int userId, ReportModel model)
        {
            using (var session = new Session())
            {
                return _dao.GetByGuid(session, userId, model.FavoritId) != null;
            }
        }

        public List<ReportFavoritModel> GetByUser(int userId)
        {
            using (var session = new Session())
            {
                // A null result from the DAO is passed on as null, not as an empty list.
                return _dao.GetByUser(session, userId)?.ToList();
            }
        }

        /// <summary>
        /// A null model is ignored; otherwise the user id and Guid go to the overload below.
        /// </summary>
        public void Delete(ReportFavoritModel model)
        {
            if (model == null)
            {
                return;
            }
            Delete(model.FKUser, model.FavoritId);
        }

        public void Save(ReportFavoritModel model)
        {
            if (model == null)
            {
                return;
            }
            Save(model.FKUser, model.FavoritId);
        }

        public void Save(int userId, Guid guid)
        {
            using (var session = new Session())
            {
                _dao.Save(session, userId, guid);
            }
        }

        public void Delete(int userId, Guid guid)
        {
            using (var session = new Session())
            {
                _dao.Delete(session, userId, guid);
            }
        }
    }
}
