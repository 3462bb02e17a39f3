/*
 * Defines the suite for 5.19 with version 2.1.0.1004 and a null third argument. It assigns only
 * SchemaTasks: one SqlMigrationTask over the Client_Schema_519 resource.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite519 : TaskSuiteBaseDouble
    {

        public TaskSuite519() : base(5.19, new System.Version(2, 1, 0, 1004), null)
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_519, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };

        }
    }
}
