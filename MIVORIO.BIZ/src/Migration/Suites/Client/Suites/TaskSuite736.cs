/*
 * Defines the 7.36 client suite, which fills Tasks with one SqlMigrationTask for
 * Client_Update_736; it is the last suite here using existingVersion 3.4.0.1000 and
 * minimumDotNetVersion 1.8.0.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite736 : TaskSuiteBaseDouble
    {
        public TaskSuite736() : base(
            version: 7.36,
            existingVersion: new System.Version(3,
            4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_736, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
