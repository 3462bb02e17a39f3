/*
 * Defines the 7.21 client suite, the first here to set both lists: Tasks gets a SqlMigrationTask
 * for Client_Update_721 and SchemaTasks one for Client_Schema_721.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite721 : TaskSuiteBaseDouble
    {
        public TaskSuite721() : base(
            version: 7.21,
            existingVersion: new System.Version(3, 3, 0, 1002),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            // Both lists get the same description string, built from the same resource and
            // Version, so the description alone does not tell the update task from the schema
            // task.
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_721, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };

            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_721, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
