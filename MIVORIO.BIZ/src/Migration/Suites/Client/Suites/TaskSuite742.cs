/*
 * Defines the step to database version 7.42, which runs one update script and shows a progress
 * message with the rendered target version.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.41 auf 7.42
    /// </summary>
    public class TaskSuite742 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite742() : base(7.42,
            new System.Version(3, 5, 2, 1000), new System.Version(2, 6, 0))
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_742,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
