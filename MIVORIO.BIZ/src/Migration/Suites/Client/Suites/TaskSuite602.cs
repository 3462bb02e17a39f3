/*
 * Defines the suite for 6.02 with version 2.2.0.1000 and 1.1.0. Tasks holds one SqlMigrationTask
 * over Client_Update_602, and SchemaTasks is not assigned.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite602 : TaskSuiteBaseDouble
    {

        public TaskSuite602() : base(6.02, new System.Version(2, 2, 0, 1000), new System.Version(1, 1, 0))
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_602, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
