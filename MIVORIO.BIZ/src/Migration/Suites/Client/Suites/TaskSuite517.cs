/*
 * Defines the suite for 5.17, which reuses version 2.0.3.1001 from 5.16. Its only step is a
 * SqlMigrationTask over Client_Update_517, kept in Tasks with the formatted message.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite517 : TaskSuiteBaseDouble
    {

        public TaskSuite517() : base(5.17, new System.Version(2, 0, 3, 1001), null)
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_517, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
