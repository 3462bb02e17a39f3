/*
 * Defines the suite for 6.05, the first here with version 2.2.1.1000, and third argument 1.1.0.
 * Tasks holds one SqlMigrationTask over Client_Update_605.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite605 : TaskSuiteBaseDouble
    {

        public TaskSuite605() : base(6.05, new System.Version(2, 2, 1, 1000), new System.Version(1, 1, 0))
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_605, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
