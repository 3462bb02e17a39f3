/*
 * Declares the master database step to version 1.1. The constructor passes the database and
 * application versions to the base class and then fills SchemaTasks with one SQL task. That task
 * carries the 1.1 schema script and a status message built from the rendered version.
 */
using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite1100 : TaskSuiteBaseVersion
    {
        /// <summary>
        /// Master database 1.1 pairs with application 2.1.1.1010; it changes only the schema and
        /// has no data tasks.
        /// </summary>
        public TaskSuite1100 () : base(new Version(1, 1, 0, 0), new Version(2, 1, 1, 1010))
        {
            // Only SchemaTasks is assigned here; Tasks keeps whatever the base class gives it.
            this.SchemaTasks = new List<IMigrationTask>
                               {
                                   new SqlMigrationTask(Resources.MasterDb_Schema_1100,
                                                        String.Format(
                                                            Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                                            VersionRenderer(this.Version)))
                               };
          
        }
    }
}
