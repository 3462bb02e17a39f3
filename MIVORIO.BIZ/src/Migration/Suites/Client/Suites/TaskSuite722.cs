/*
 * Defines the 7.22 client suite, whose Tasks holds one SqlMigrationTask for Client_Update_722 with
 * the version-formatted description.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite722 : TaskSuiteBaseDouble
    {
        public TaskSuite722() : base(
            version: 7.22,
            existingVersion: new System.Version(3, 3, 0, 1011),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {            
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_722, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
