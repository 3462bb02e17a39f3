/*
 * Defines the 7.31 client suite, which sets SchemaTasks to a single SqlMigrationTask for
 * Client_Schema_731 described by the shared version message; the base constructor gets 7.31,
 * existingVersion 3.4.0.1000 and minimumDotNetVersion 1.8.0.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite731 : TaskSuiteBaseDouble
    {
        public TaskSuite731() : base(
            version: 7.31,
            existingVersion: new System.Version(3, 4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_731, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
