/*
 * Defines the suite for 5.22 with version 2.1.0.1016 and null. Tasks holds one SqlMigrationTask
 * over Client_Update_522, its message formatted with VersionRenderer(Version).
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite522 : TaskSuiteBaseDouble
    {

        public TaskSuite522() : base(5.22, new System.Version(2, 1, 0, 1016), null)
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_522, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
