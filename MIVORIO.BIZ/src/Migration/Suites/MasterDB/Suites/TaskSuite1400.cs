/*
 * Declares the master database step to version 1.4 for application 3.0.0.1021. After the base
 * constructor takes both versions, the body fills Tasks with the 1.4 update script. It also fills
 * SchemaTasks with the 1.4 schema script, as one SQL task each.
 */
using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite1400 : TaskSuiteBaseVersion
    {
        /// <summary>
        /// Master database 1.4 pairs with application 3.0.0.1021 and has both a schema and a data
        /// script.
        /// </summary>
        public TaskSuite1400()
            : base(new Version(1, 4, 0, 0), new Version(3, 0, 0, 1021))
        {
            // Both tasks get the same message, so the progress text does not tell the two scripts
            // apart.
            this.Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Update_1400,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
            this.SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.MasterDb_Schema_1400,
                    string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(this.Version)))
            };
        }
    }
}
