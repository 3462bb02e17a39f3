/*
 * Defines the 6.44 client suite, whose Tasks list has a single ClassMigrationTask built from a new
 * CheckMissingConfig object and a resource description.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite644 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// existingVersion advances to 3.1.0.1004 here, from 3.1.0.1001 in suite 6.43.
        /// </summary>
        public TaskSuite644() : base(
            version: 6.44, 
            existingVersion: new System.Version(3, 1, 0, 1004), 
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                new ClassMigrationTask(new CheckMissingConfig(), Resources.TaskSuite644_TaskSuite644_Update_Config),
            };
        }
    }
}
