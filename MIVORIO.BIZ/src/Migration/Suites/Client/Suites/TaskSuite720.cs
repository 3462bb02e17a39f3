/*
 * Defines the client suite for version 7.2, which fills SchemaTasks with one SqlMigrationTask for
 * the Client_Schema_720 resource.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite720 : TaskSuiteBaseDouble
    {
        public TaskSuite720() : base(
            version: 7.2,
            existingVersion: new System.Version(3, 3, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_720, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
