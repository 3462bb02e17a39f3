/*
 * Defines the suite for 5.21 with version 2.1.0.1008. SchemaTasks gets one SqlMigrationTask over
 * Client_Schema_521 with a message formatted from VersionRenderer(Version), and Tasks is not
 * assigned.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite521 : TaskSuiteBaseDouble
    {

        public TaskSuite521() : base(5.21, new System.Version(2, 1, 0, 1008), null)
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_521, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };

        }
    }
}
