/*
 * Defines the 7.32 client suite, which sets Tasks to a single SqlMigrationTask for
 * Client_Update_732 described by the shared version message; the base constructor gets 7.32,
 * existingVersion 3.4.0.1000 and minimumDotNetVersion 1.8.0.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite732 : TaskSuiteBaseDouble
    {
        public TaskSuite732() : base(
            version: 7.32,
            existingVersion: new System.Version(3, 4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_732, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
