/*
 * Defines the suite for 5.25 with version 2.1.1.1001 and null. It fills both SchemaTasks and Tasks
 * with one SqlMigrationTask each.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite525 : TaskSuiteBaseDouble
    {

        public TaskSuite525() : base(5.25, new System.Version(2, 1, 1, 1001), null)
        {
            // The schema and update resources differ (Client_Schema_525 and Client_Update_525),
            // but both steps carry the same formatted message text.
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_525, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };

           Tasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Update_525, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
