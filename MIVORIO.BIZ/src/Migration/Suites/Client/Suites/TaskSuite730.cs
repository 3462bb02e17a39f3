/*
 * Defines the 7.3 client suite, putting one SqlMigrationTask for Client_Schema_730 into
 * SchemaTasks.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite730 : TaskSuiteBaseDouble
    {
        public TaskSuite730() : base(
            version: 7.3,
            existingVersion: new System.Version(3, 4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_730, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
