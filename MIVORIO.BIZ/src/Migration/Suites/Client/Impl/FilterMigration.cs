/*
 * Removes deprecated report filters, and the folders left without a usable filter, by setting
 * Deleted on them and saving through the given unit of work. Execute loads every sal_Filters row
 * once. It then collects rows whose key is in DeprecatedFilters.Filters, adds the folders chosen
 * by GetEmptyUnsedNodes, and saves both groups together.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using MIVORIO.BIZ.Filters;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    internal class FilterMigration : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        #region Overrides

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Migrating filters");
            var allFilters = new XPCollection<sal_Filters>(uow) {DeleteObjectOnRemove = true}.ToList();
            var toDelete = new List<sal_Filters>();

            Logger.Debug("Remove deprecated filters");
            // filter's wich will be removed
            toDelete.AddRange(allFilters.Where(x => DeprecatedFilters.Filters.Contains(x.key_filter)));

            Logger.Debug("Remove empty folders or folders containing only deprecated filters");
            // empty or folder with only deprecated filters
            toDelete.AddRange(GetEmptyUnsedNodes(allFilters));

            toDelete.ForEach(x => x.Deleted = true);
            Logger.Debug("Saving filters");
            uow.Save(toDelete);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// A folder is any row with endstufe other than 1, and only its direct children with
        /// endstufe 1 count. Example: a folder with one deprecated and one current filter stays. A
        /// folder with only deprecated filters, or only subfolders, is marked.
        /// </summary>
        private IEnumerable<sal_Filters> GetEmptyUnsedNodes(IReadOnlyCollection<sal_Filters> source)
        {
            var nodesToRemove = new List<sal_Filters>();
            foreach (var folder in source.Where(x => x.endstufe != 1).Distinct().ToList())
            {
                var filters =
                    source.Where(x => x.endstufe == 1 && x.fk_parent != null && x.fk_parent.key_filter == folder.key_filter).ToList();
                if (!filters.IsNullOrEmpty() && !filters.All(x => DeprecatedFilters.Filters.Contains(x.key_filter)))
                {
                    // folder with filters => no delete
                    continue;
                }

                Logger.Debug($"Folder {folder.filtername.SecureTrim()} is empty or contains only deprecated filters => to delete");
                nodesToRemove.Add(folder);
            }

            return nodesToRemove;
        }

        #endregion
    }
}
