/*
 * Defines the 7.0 client suite, the first shown here to fill SchemaTasks rather than Tasks, with
 * one SqlMigrationTask over the Client_Schema_700 resource.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite700 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The literal 7.0 is a double, so it compares equal to 7 and 7.00.
        /// </summary>
        public TaskSuite700() : base(
            version: 7.0,
            existingVersion: new System.Version(3, 2, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_700, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
