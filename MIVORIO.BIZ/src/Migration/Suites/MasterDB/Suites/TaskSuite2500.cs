/*
 * Defines the master database suite for version 2.5. MasterDBChannel's assembly scan picks it up
 * and creates it through its public parameterless constructor.
 */
using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;



namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite2500 : TaskSuiteBaseVersion
    {
        /// <summary>
        /// Master database 2.5 pairs with application 3.5.0.1006; it has data updates only, no
        /// schema step.
        /// </summary>
        public TaskSuite2500()
            : base(new Version(2, 5, 0, 0), new Version(3, 5, 0, 1006))
        {
            // A single SQL script from the resources, labeled with the target version rendered as
            // major.minor, for example "2.5".
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Update_2500,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
