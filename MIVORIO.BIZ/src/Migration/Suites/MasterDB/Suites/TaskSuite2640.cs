using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    public class TaskSuite2640: TaskSuiteBaseVersion
    {
        public TaskSuite2640() : base(new System.Version(2, 6, 4, 0), new System.Version(3, 7, 0, 1004))
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Update_2640, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
