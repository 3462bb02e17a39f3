/*
 * Declares the master database step to version 1.2. Both versions go to the base constructor, and
 * the body gives SchemaTasks a single SQL task. That task holds the 1.2 schema script and a
 * message built from the rendered version.
 */
using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
    public class TaskSuite1200 : TaskSuiteBaseVersion
    {
        /// <summary>
        /// Master database 1.2 pairs with application 3.0.0.1000; it changes only the schema and
        /// has no data tasks.
        /// </summary>
        public TaskSuite1200 () : base(new Version(1, 2, 0, 0), new Version(3, 0, 0, 1000))
        {
            // Tasks is left alone, unlike suite 1.3, which uses the same application version and
            // also adds a data script.
            this.SchemaTasks = new List<IMigrationTask>
                               {
                                   new SqlMigrationTask(Resources.MasterDb_Schema_1200,
                                                        String.Format(
                                                            Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                                            VersionRenderer(this.Version)))
                               };
          
        }
    }
}
