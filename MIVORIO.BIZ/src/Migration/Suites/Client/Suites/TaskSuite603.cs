/*
 * Defines the suite for 6.03 with version 2.2.0.1000 and 1.1.0. Only SchemaTasks is set, to one
 * SqlMigrationTask over Client_Schema_603 with the formatted message.
 */
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite603 : TaskSuiteBaseDouble
    {

        public TaskSuite603() : base(6.03, new System.Version(2, 2, 0, 1000), new System.Version(1, 1, 0))
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_603, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };
        }
    }
}
