/*
 * Defines the suite for 5.16 with version 2.0.3.1001 and a null third argument. Tasks holds one
 * SqlMigrationTask built from Client_Update_516 and the formatted update message.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite516 : TaskSuiteBaseDouble
    {

        public TaskSuite516() : base(5.16, new System.Version(2, 0, 3, 1001), null)
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_516, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
