/*
 * Defines the 7.09 client suite, placing one SqlMigrationTask for Client_Schema_709 in SchemaTasks
 * with the version-formatted description, and does not assign Tasks.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite709 : TaskSuiteBaseDouble
    {
        public TaskSuite709() : base(
            version: 7.09,
            existingVersion: new System.Version(3, 3, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_709, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
