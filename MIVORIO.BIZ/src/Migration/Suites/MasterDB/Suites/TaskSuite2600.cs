/*
 * Defines the master database suite for version 2.6. It is found by MasterDBChannel's assembly
 * scan, which sorts it after 2.5.
 */
using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;



namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite2600 : TaskSuiteBaseVersion
    {
        /// <summary>
        /// Master database 2.6 pairs with application 3.5.0.1017; it has data updates only, no
        /// schema step.
        /// </summary>
        public TaskSuite2600()
            : base(new Version(2, 6, 0, 0), new Version(3, 5, 0, 1017))
        {
            // A single SQL script from the resources, labeled with the target version rendered as
            // major.minor, for example "2.6".
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Update_2600,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
        }
    }
}
