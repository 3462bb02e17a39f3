/*
 * Defines the suite for 5.15. It passes version 2.0.1.1026 and null to the base and holds one
 * SqlMigrationTask on the Client_Update_515 resource in Tasks.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite515 : TaskSuiteBaseDouble
    {

        public TaskSuite515() : base(5.15, new System.Version(2, 0, 1, 1026), null)
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_515, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
