/*
 * Defines the 7.37 client suite, which sets both lists: SchemaTasks gets a SqlMigrationTask for
 * Client_Schema_737 and Tasks one for Client_Update_737.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite737 : TaskSuiteBaseDouble
    {
        public TaskSuite737() : base(
            version: 7.37,
            existingVersion: new System.Version(3, 5, 0, 1000),
            minimumDotNetVersion: new System.Version(2, 0, 0)
        )
        {
            SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_737, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };

            // Each list is assigned once, so swapping these two assignments does not change the
            // constructed suite.
            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_737, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
