/*
 * Defines the suite for 5.24, which shares version 2.1.1.1001 with 5.23. Tasks holds one
 * SqlMigrationTask over Client_Update_524, and SchemaTasks is not assigned.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite524 : TaskSuiteBaseDouble
    {

        public TaskSuite524() : base(5.24, new System.Version(2, 1, 1, 1001), null)
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_524, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
