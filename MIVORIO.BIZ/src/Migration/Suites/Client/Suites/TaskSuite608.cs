/*
 * Defines the suite for 6.08 with version 2.2.1.1010 and 1.1.0. Tasks holds one SqlMigrationTask
 * over Client_Update_608, and SchemaTasks is not assigned.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite608 : TaskSuiteBaseDouble
    {
        public TaskSuite608() : base(6.08, new System.Version(2, 2, 1, 1010), new System.Version(1, 1, 0))
        {
            Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_608, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
