/*
 * Defines the suite for 6.01 with version 2.2.0.1000 and 1.1.0. Tasks holds one ClassMigrationTask
 * wrapping a new FormulaMigration with its own message resource.
 */
using System.Collections.Generic;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite601 : TaskSuiteBaseDouble
    {

        public TaskSuite601() : base(6.01, new System.Version(2, 2, 0, 1000), new System.Version(1, 1, 0))
        {
           Tasks = new List<IMigrationTask>()
            {
                new ClassMigrationTask(new FormulaMigration(), Resources.TaskSuite601_TaskSuite601_Formulas_migrieren),
            };
        }
    }
}
