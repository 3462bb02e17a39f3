using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites {
    public class TaskSuite2610 : TaskSuiteBaseVersion {
        public TaskSuite2610() : base(new System.Version(2, 6, 1, 0), new System.Version(3, 6, 0, 1000)) {
            Tasks = new List<IMigrationTask> {
                new SqlMigrationTask(Resources.MasterDb_Update_2610, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
