/*
 * Defines the suite for 5.26 with version 2.1.1.1001 and null. It fills both SchemaTasks and Tasks
 * with one SqlMigrationTask each.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite526 : TaskSuiteBaseDouble
    {

        public TaskSuite526() : base(5.26, new System.Version(2, 1, 1, 1001), null)
        {
            // Client_Schema_526 goes into SchemaTasks and Client_Update_526 into Tasks, and both
            // share one formatted message.
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_526, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };

           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_526, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
