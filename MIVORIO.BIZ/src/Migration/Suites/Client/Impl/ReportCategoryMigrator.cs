/*
 * Assigns a report category and subcategory to every report, looking both up from its
 * reportDataSource in two fixed tables. Execute walks all reports from ReportDao, writes both
 * foreign keys and saves each report right away. The two tables have the same keys, so a report
 * gets both values or neither.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class ReportCategoryMigrator : ISqlExecutable
    {
        private readonly ReportDao _reportDao = Bootstrapper.GetInstance<ReportDao>();

        /// <summary>
        /// Maps reportDataSource to a subcategory id. Several sources share one target; for
        /// example, 3 and 4 both map to 1008.
        /// </summary>
        readonly Dictionary<int, int> SubCategoryTypeMappings = new Dictionary<int, int>{
             {1,1002},
             {3,1008},
             {4,1008},
             {5,1003},
             {6,1003},
             {7,1013},
             {10,1005},
             {11,1000},
             {12,1000},
             {13,1002},
             {15,1006},
             {16,1003},
             {17,1002},
             {18,1002},
             {20,1010},
             {21,1012},
             {22,1012},
             {23,1012},
             {24,1002},
             {27,1007},
             {28,1006},
             {29,1014},
             {30,1002},
             {31,1009},
             {1000,1001},
             {1001,1001},
             {1002,1001},
             {1003,1004},
             {1004,1004},
             {1008,1011},
             {1010,1012},
             {100000,1003},
             {100001,1003},
             {100002,1003},
             {100003,1003},
             {100004,1009},
             {100005,1003},
             {100008,1003},
             {100011,1003},
             {100012,1005}
         };


        /// <summary>
        /// Maps reportDataSource to a category id. For source 3, a report gets category 1005 here
        /// and subcategory 1008 from the table above.
        /// </summary>
        readonly Dictionary<int, int> CategoryTypeMappings = new Dictionary<int, int>{
             {1,1003},
             {3,1005},
             {4,1005},
             {5,1005},
             {6,1005},
             {7,1003},
             {10,1005},
             {11,1003 },
             {12,1003 },
             {13,1003 },
             {15,1001 },
             {16,1005 },
             {17,1003 },
             {18,1003 },
             {20,1002 },
             {21,1001 },
             {22,1001 },
             {23,1001 },
             {24,1003 },
             {27,1005 },
             {28,1001 },
             {29,1000 },
             {30,1003 },
             {31,1005 },
             {1000,1004},
             {1001,1004},
             {1002,1004},
             {1003,1004},
             {1004,1004},
             {1008,1004},
             {1010,1001},
             {100000,1005},
             {100001,1005},
             {100002,1005},
             {100003,1005},
             {100004,1005},
             {100005,1005},
             {100008,1005},
             {100011,1005},
             {100012,1005}
        };

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Migrating Report categories");

            foreach (var report in _reportDao.GetAllReports(uow))
            {
                // Both fields are always overwritten, so a source missing from the tables clears
                // any category set before.
                report.FK_sal_repcategory_id = GetCategory(report.reportDataSource);
                report.FK_sal_repsubcategory_id = GetSubCategory(report.reportDataSource);
                // Each report is saved on its own through report.Save(), not in one batch save on
                // uow.
                report.Save();
            }

            Logger.Debug("Saving StelleSortierung");
        }

        private int? GetSubCategory(int type)
        {
            // An unknown source returns null and logs a warning with its number; for example,
            // source 2 is in neither table.
            if (SubCategoryTypeMappings.TryGetValue(type, out int subCategoryId)) {
                return subCategoryId;
            }
            
            Logger.Warn($"Keine Subkategorie gefunden für report mit typ:{type}");
            return null;

        }

        private int? GetCategory(int type)
        {
            if (CategoryTypeMappings.TryGetValue(type, out int categoryId))
            {
                return categoryId;

            }

            // Uses the same fallback as GetSubCategory: null plus a warning.
            Logger.Warn($"Keine Kategorie gefunden für report mit typ:{type}");
            return null;

        }
    }


}
