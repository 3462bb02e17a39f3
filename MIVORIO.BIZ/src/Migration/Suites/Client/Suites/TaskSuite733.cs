/*
 * Defines the 7.33 client suite, whose SchemaTasks holds one SqlMigrationTask for
 * Client_Schema_733 with the version-formatted description; it passes 7.33, existingVersion
 * 3.4.0.1000 and minimumDotNetVersion 1.8.0 to the base constructor.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite733 : TaskSuiteBaseDouble
    {
        public TaskSuite733() : base(
            version: 7.33,
            existingVersion: new System.Version(3, 4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_733, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
