/*
 * Defines the step to database version 7.41. It fills both lists, an update script in Tasks and a
 * schema script in SchemaTasks, and both show the same progress message.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.40 auf 7.41
    /// </summary>
    public class TaskSuite741 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite741() : base(7.41,
            new System.Version(3, 5, 0, 1032), new System.Version(2, 0, 0))
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_741,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };

            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_741,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
