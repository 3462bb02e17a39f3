/*
 * Defines the suite for 5.31 with version 2.1.1.1010 and 1.1.0. Its single step is a
 * SqlMigrationTask over Client_Update_531, placed in Tasks with the formatted message.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite531 : TaskSuiteBaseDouble
    {

        public TaskSuite531() : base(5.31, new System.Version(2, 1, 1, 1010), new System.Version(1, 1, 0))
        {
           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_531, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
