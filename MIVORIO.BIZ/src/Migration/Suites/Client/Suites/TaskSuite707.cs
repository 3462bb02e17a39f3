/*
 * Defines the 7.07 client suite, which runs no SQL resource: Tasks holds one ClassMigrationTask
 * wrapping a new ResetStoredViews object.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite707 : TaskSuiteBaseDouble
    {
        public TaskSuite707() : base(
            version: 7.07,
            existingVersion: new System.Version(3, 2, 0, 1030),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                // Suite 7.38 adds the same ResetStoredViews task and reuses this description
                // resource.
                new ClassMigrationTask(new ResetStoredViews(), Resources.TaskSuite707_TaskSuite707_Gespeicherte_Sichten_werden_gelöscht),
            };
        }
    }
}
