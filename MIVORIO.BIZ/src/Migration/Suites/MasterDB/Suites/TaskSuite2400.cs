using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite2400 : TaskSuiteBaseVersion
    {
        /// <summary>
        /// Master database 2.4 pairs with application 3.5.0.1005.
        /// </summary>
        public TaskSuite2400() : base(new Version(2, 4, 0, 0), new Version(3, 5, 0, 1005))
        {
            // Schema tasks are a separate list from data tasks, so the schema change can run apart
            // from the data update.
            this.SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Schema_2400,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
            this.Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Update_2400,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
        }
    }
}
