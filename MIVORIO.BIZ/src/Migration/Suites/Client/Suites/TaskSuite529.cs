/*
 * Defines the suite for 5.29, which shares version 2.1.1.1010 with 5.28. Tasks holds one
 * ClassMigrationTask wrapping a new StelleSortierung, and SchemaTasks is not assigned.
 */
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite529 : TaskSuiteBaseDouble
    {

        public TaskSuite529() : base(5.29, new System.Version(2, 1, 1, 1010), new System.Version(1,1,0))
        {
           Tasks = new List<IMigrationTask>()
            {
                new ClassMigrationTask(new StelleSortierung(), Resources.TaskSuite529_TaskSuite529_Stellen_aktualisieren),
            };
        }
    }
}
