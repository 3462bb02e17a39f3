/*
 * Defines the client suite for version 7.1, with one SqlMigrationTask for Client_Schema_710 in
 * SchemaTasks.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite710 : TaskSuiteBaseDouble
    {
        public TaskSuite710() : base(
            version: 7.1,
            existingVersion: new System.Version(3, 3, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_710, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
