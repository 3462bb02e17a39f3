/*
 * Defines the 7.34 client suite, whose Tasks holds one SqlMigrationTask for Client_Update_734 with
 * the version-formatted description; it passes 7.34, existingVersion 3.4.0.1000 and
 * minimumDotNetVersion 1.8.0 to the base constructor.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite734 : TaskSuiteBaseDouble
    {
        public TaskSuite734() : base(
            version: 7.34,
            existingVersion: new System.Version(3, 4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_734, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
