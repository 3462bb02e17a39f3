/*
 * Keeps each user's favourite reports as one serialized string in that user's options record. Each
 * public operation except OverwriteFavReport loads the list through Load, changes it in memory and
 * writes it back through the private Save, which creates the options record when the user has
 * none; OverwriteFavReport skips the load and replaces the whole list. Matching between
 * ReportModel, sal_report and stored entries goes through new ReportFavoriten instances, so
 * Contains and Remove depend on ReportFavoriten's equality.
 */
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using Commons;
using Payroll.Serializers;
using Payroll.Serializers.API;
using Payroll.Serializers.Enums;
using StructureMap;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Reports
{
    [Singleton]
    public class ReportBookmarksService
    {
        /// <summary>
        /// Resolved once from the container when the service instance is built.
        /// </summary>
        private readonly IUserOptionsService _optionsService = Bootstrapper.GetInstance<IUserOptionsService>();
        /// <summary>
        /// Load and the private Save both use this one serializer, so the stored string is always
        /// read back in the format it was written.
        /// </summary>
        private readonly IPayrollStringSerializer<List<ReportFavoriten>> _serializer = PayrollStringSerializerFactory.Create<List<ReportFavoriten>>(SerializerType.Binary);

        public void OverwriteFavReport(int userId, List<ReportModel> models)
        {
            // Replaces the stored list without reading it first; an empty models list stores an
            // empty list, and duplicates in models are kept.
            List<ReportFavoriten> toOverwrite = models.ConvertAll(model => new ReportFavoriten(model));
            Save(userId, _serializer.Serialize(toOverwrite));
        }

        public bool IsFavorit(int userId, ReportModel favorit)
        {
            List<ReportFavoriten> favorites = Load(userId);
            if (favorites.IsNullOrEmpty())
                return false;

            // A freshly built entry matches a stored one only if ReportFavoriten's Equals says so.
            return favorites.Contains(new ReportFavoriten(favorit));
        }

        public List<ReportFavoriten> Load(int userId)
        {
            IUserOptions options = _optionsService.GetBy(userId);
            List<ReportFavoriten> temp = new List<ReportFavoriten>();
            // With no options record or an empty string the user has no favourites, and an empty
            // list is returned so callers can add to it.
            if (options != null && !string.IsNullOrEmpty(options.ReportFavorites))
            {
                temp = _serializer.Deserialize(options.ReportFavorites);
            }

            return temp;
        }

        public void Delete(int userId, ReportModel toDelete)
        {
            List<ReportFavoriten> favorites = Load(userId);
            // Returns without writing when there is nothing to delete.
            if (favorites.IsNullOrEmpty())
                return;

            ReportFavoriten toremove = new ReportFavoriten(toDelete);
            if (favorites.Contains(toremove))
            {
                // List.Remove drops only the first equal entry.
                favorites.Remove(toremove);
            }

            Save(userId, _serializer.Serialize(favorites));
        }

        public void Delete(int userId, List<ReportModel> toDelete)
        {
            List<ReportFavoriten> favorites = Load(userId);
            if (favorites.IsNullOrEmpty())
                return;

            foreach (ReportModel report in toDelete)
            {
                ReportFavoriten toremove = new ReportFavoriten(report);
                if (favorites.Contains(toremove))
                {
                    favorites.Remove(toremove);
                }
            }

            Save(userId, _serializer.Serialize(favorites));
        }

        public void Delete(int userId, int reportId)
        {
            List<ReportFavoriten> favorites = Load(userId);
            if (favorites.IsNullOrEmpty())
                return;

            // SingleOrDefault throws if two stored favourites share a ReportKey. If nothing
            // matches, the list is still saved unchanged.
            ReportFavoriten favorite = favorites.SingleOrDefault(r => r.ReportKey == reportId);
            if (favorite != null)
            {
                favorites.Remove(favorite);
            }

            Save(userId, _serializer.Serialize(favorites));
        }

        public void Delete(int userId, List<sal_report> toDelete)
        {
            List<ReportFavoriten> favorites = Load(userId);
            if (favorites.IsNullOrEmpty())
                return;

            foreach (sal_report report in toDelete)
            {
                // Same steps as the ReportModel overload, with entries built from sal_report.
                ReportFavoriten toremove = new ReportFavoriten(report);
                if (favorites.Contains(toremove))
                {
                    favorites.Remove(toremove);
                }
            }

            Save(userId, _serializer.Serialize(favorites));
        }

        public void Save(int userId, ReportModel toAdd)
        {
            List<ReportFavoriten> favorites = Load(userId);

            ReportFavoriten toInsert = new ReportFavoriten(toAdd);
            // Appends only when no equal entry exists, so saving the same report twice keeps one
            // entry.
            if (!favorites.Contains(toInsert))
            {
                favorites.Add(toInsert);
            }

            Save(userId, _serializer.Serialize(favorites));
        }

        public void ToggleFavorit(int userId, ReportModel model)
        {
            // IsFavorit and the chosen branch each load the options, so a toggle reads the stored
            // list twice.
            if (IsFavorit(userId, model))
            {
                Delete(userId, model);
            }
            else
            {
                Save(userId, model);
            }
        }

        /// <summary>
        /// Same steps as Save(int, ReportModel): appends only when no equal entry exists.
        /// </summary>
        public void Add(int userId, ReportModel toAdd)
        {
            List<ReportFavoriten> favorites = Load(userId);

            ReportFavoriten toInsert = new ReportFavoriten(toAdd);
            if (!favorites.Contains(toInsert))
            {
                favorites.Add(toInsert);
            }

            Save(userId, _serializer.Serialize(favorites));
        }

        private void Save(int userId, string reportFavorites)
        {
            IUserOptions options = _optionsService.GetBy(userId);
            // A user with no options record gets a new one bound to userId before the favourites
            // are stored.
            if (options is null)
            {
                options = _optionsService.New();
                options.FKUserId = userId;
            }

            options.ReportFavorites = reportFavorites;
            _optionsService.Save(options);
        }
    }
}
