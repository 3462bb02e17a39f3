/*
 * Defines the master database suite for version 1.3, tied to assembly version 3.0.0.1000. It holds
 * one update script and one schema script. Both use the same status message, which formats the
 * version as "1.3".
 */
using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;



namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite1300 : TaskSuiteBaseVersion
    {
        public TaskSuite1300()
            : base(new Version(1, 3, 0, 0), new Version(3, 0, 0, 1000))
        {
            this.Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Update_1300,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
            this.SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Schema_1300,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
        }
    }
}
