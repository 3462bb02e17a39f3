/*
 * Holds three suites. 6.09 wraps Client_Update_609, 6.091 wraps a new LcHistoryMappingFix like
 * the one 5.27 uses, and 6.092 wraps Client_Update_609_1. As doubles, 6.09 < 6.091 < 6.092, and
 * their versions rise from 2.2.2.1004 to 1007 to 1008.
 */
using System.Collections.Generic;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    /// This class comes before TaskSuite609 in the file, yet both its number 6.091 and its version
    /// 2.2.2.1007 are above those of 6.09.
    /// </summary>
    public class TaskSuite609_1 : TaskSuiteBaseDouble
    {
        public TaskSuite609_1() : base(6.091, new System.Version(2, 2, 2, 1007), new System.Version(1, 1, 0))
        {
            Tasks = new List<IMigrationTask>()
            {
                new ClassMigrationTask(new LcHistoryMappingFix(), Resources.TaskSuite527_TaskSuite527_LohncodeHistory_mappings_aktualisieren)
            };
        }
    }

    /// <summary>
    /// Wraps the Client_Update_609_1 resource in a single SqlMigrationTask in Tasks, with the
    /// highest version of the three, 2.2.2.1008.
    /// </summary>
    public class TaskSuite609_2 : TaskSuiteBaseDouble
    {

        public TaskSuite609_2() : base(6.092, new System.Version(2, 2, 2, 1008), new System.Version(1, 1, 0))
        {
            Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_609_1, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version))),
            };
        }
    }

    /// <summary>
    /// Base suite of this group: 6.09 with version 2.2.2.1004, holding one SqlMigrationTask over
    /// Client_Update_609.
    /// </summary>
    public class TaskSuite609 : TaskSuiteBaseDouble
    {

        public TaskSuite609() : base(6.09, new System.Version(2, 2, 2, 1004), new System.Version(1, 1, 0))
        {
            Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_609, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
