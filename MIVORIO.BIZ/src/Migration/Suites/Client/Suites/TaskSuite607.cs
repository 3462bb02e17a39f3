/*
 * Defines the suite for 6.07 with version 2.2.1.1007 and 1.1.0. Only SchemaTasks is set, to one
 * SqlMigrationTask over Client_Schema_607 with the formatted message.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite607 : TaskSuiteBaseDouble
    {

        public TaskSuite607() : base(6.07, new System.Version(2, 2, 1, 1007), new System.Version(1, 1, 0))
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_607, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
