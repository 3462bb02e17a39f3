/*
 * Defines the suite for 5.23 with version 2.1.1.1001 and null. It fills both lists, SchemaTasks
 * and Tasks, with one step each.
 */
using System.Collections.Generic;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using MigrationService.API;
using MigrationService.Impl;


namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite523 : TaskSuiteBaseDouble
    {

        public TaskSuite523() : base(5.23, new System.Version(2, 1, 1, 1001), null)
        {
            // SchemaTasks gets the Client_Schema_523 resource and Tasks gets Client_Update_523,
            // each as a SqlMigrationTask with the same formatted message.
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_523, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version))),
            };

            Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_523, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version))),
            };
        }
    }
}
