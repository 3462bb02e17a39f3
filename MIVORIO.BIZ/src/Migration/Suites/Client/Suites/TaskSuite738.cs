/*
 * Defines the 7.38 client suite: SchemaTasks gets a SqlMigrationTask for Client_Schema_738, and
 * Tasks gets a SqlMigrationTask for Client_Update_738 followed by a ClassMigrationTask wrapping a
 * new ResetStoredViews.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite738 : TaskSuiteBaseDouble
    {
        public TaskSuite738() : base(
            version: 7.38,
            existingVersion: new System.Version(3, 5, 0, 1000),
            minimumDotNetVersion: new System.Version(2, 0, 0)
        )
        {
            SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_738, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };

            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_738, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
                new ClassMigrationTask(new ResetStoredViews(), Resources.TaskSuite707_TaskSuite707_Gespeicherte_Sichten_werden_gelöscht),
            };
        }
    }
}
