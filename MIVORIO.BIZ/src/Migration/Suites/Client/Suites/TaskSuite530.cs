/*
 * Defines the suite for 5.30 with version 2.1.1.1010 and 1.1.0. Tasks holds one SqlMigrationTask
 * over Client_Update_530. As a double, 5.30 is simply 5.3.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite530 : TaskSuiteBaseDouble
    {

        public TaskSuite530() : base(5.30, new System.Version(2, 1, 1, 1010), new System.Version(1, 1, 0))
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_530, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
