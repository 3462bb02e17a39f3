/*
 * Defines the 6.43 client suite, which runs no SQL resource; Tasks holds two ClassMigrationTask
 * entries, each wrapping a migration object from the Client.Impl namespace with a resource text as
 * its description.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite643 : TaskSuiteBaseDouble
    {
        public TaskSuite643() : base(
            version: 6.43,
            existingVersion: new System.Version(3, 1, 0, 1001),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                // Each entry gets a new instance, so no object is shared between the two tasks.
                new ClassMigrationTask(new CreateEmptyQstCodeHistory(), Resources.TaskSuite643_TaskSuite643_QstCode_History_ergänzen),
                new ClassMigrationTask(new CustomOrtschaftenKanton(), Resources.TaskSuite643_TaskSuite643_CH_Ortschaften_mit_Kanton_ergänzen),
            };
        }
    }
}
