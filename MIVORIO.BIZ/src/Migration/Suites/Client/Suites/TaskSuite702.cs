/*
 * Defines the 7.02 client suite: SchemaTasks gets one SqlMigrationTask for Client_Schema_702,
 * whose description formats the rendered Version into the shared resource message.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite702 : TaskSuiteBaseDouble
    {
        public TaskSuite702() : base(
            version: 7.02,
            existingVersion: new System.Version(3, 2, 0, 1008),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_702, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
