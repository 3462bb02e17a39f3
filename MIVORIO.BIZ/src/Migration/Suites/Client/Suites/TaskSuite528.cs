/*
 * Defines the suite for 5.28 with version 2.1.1.1010 and third argument 1.1.0. Only SchemaTasks is
 * set, to one SqlMigrationTask over Client_Schema_528.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite528 : TaskSuiteBaseDouble
    {
        public TaskSuite528() : base(5.28, new System.Version(2, 1, 1, 1010), new System.Version(1, 1, 0))
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_528, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
