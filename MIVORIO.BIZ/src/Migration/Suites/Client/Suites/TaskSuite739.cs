/*
 * Defines the 7.39 client suite, whose SchemaTasks holds one SqlMigrationTask for
 * Client_Schema_739; Tasks is not assigned here.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite739 : TaskSuiteBaseDouble
    {
        public TaskSuite739() : base(
            version: 7.39,
            existingVersion: new System.Version(3, 5, 0, 1005),
            minimumDotNetVersion: new System.Version(2, 0, 0)
        )
        {
            SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_739, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
