/*
 * Defines the 7.35 client suite, which fills SchemaTasks with one SqlMigrationTask for
 * Client_Schema_735; the list type is written fully qualified, as this file does not import
 * MigrationService.API.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite735 : TaskSuiteBaseDouble
    {
        public TaskSuite735() : base(
            version: 7.35,
            existingVersion: new System.Version(3, 4, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 8, 0)
        )
        {
            SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
            {
                // The description formats the rendered Version into the shared update-message
                // resource.
                new SqlMigrationTask(Resources.Client_Schema_735, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
