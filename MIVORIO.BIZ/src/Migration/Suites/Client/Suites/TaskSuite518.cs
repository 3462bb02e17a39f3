/*
 * Defines the suite for 5.18 with version 2.0.3.1001. It sets only SchemaTasks, to one
 * SqlMigrationTask over Client_Schema_518, and does not assign Tasks.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite518 : TaskSuiteBaseDouble
    {

        public TaskSuite518() : base(5.18, new System.Version(2, 0, 3, 1001), null)
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_518, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };

        }
    }
}
