/*
 * Defines the suite 5.261, which lies numerically between 5.26 and 5.27. Tasks holds one
 * ClassMigrationTask wrapping a new LohncodeBisFix, and the third base argument is version 1.1.0.
 */
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite526_1 : TaskSuiteBaseDouble
    {

        public TaskSuite526_1() : base(5.261, new System.Version(2, 1, 1, 1001), new System.Version(1,1,0))
        {

           Tasks = new List<IMigrationTask>()
            {
                new ClassMigrationTask(new LohncodeBisFix(), Resources.TaskSuite527_TaskSuite527_Lohncodes_aktualisieren)
            };
        }
    }
}
