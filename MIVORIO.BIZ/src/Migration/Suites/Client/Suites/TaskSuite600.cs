/*
 * Defines the suite for 6.00, which as a double is just 6, with version 2.2.0.1000 and 1.1.0. Only
 * SchemaTasks is assigned, to one SqlMigrationTask over Client_Schema_600.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite600 : TaskSuiteBaseDouble
    {

        public TaskSuite600() : base(6.00, new System.Version(2, 2, 0, 1000), new System.Version(1, 1, 0))
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_600, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
