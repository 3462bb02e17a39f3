using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites {
    public class TaskSuite2630 : TaskSuiteBaseVersion {
        public TaskSuite2630() : base(new System.Version(2, 6, 3, 0), new System.Version(3, 7, 0, 1000)) {
            Tasks = new List<IMigrationTask> {
                new SqlMigrationTask(Resources.MasterDb_Update_2630, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
