/*
 * Defines the 7.01 client suite, which puts a single SqlMigrationTask for the Client_Schema_701
 * resource into SchemaTasks and does not assign Tasks in this constructor.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite701 : TaskSuiteBaseDouble
    {
        public TaskSuite701() : base(
            version: 7.01,
            existingVersion: new System.Version(3, 2, 0, 1002),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_701, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
