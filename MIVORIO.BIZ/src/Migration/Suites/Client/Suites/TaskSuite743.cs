/*
 * Defines the step to database version 7.43, which runs one update script and shows a progress
 * message with the rendered target version.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.42 auf 7.43
    /// </summary>
    public class TaskSuite743 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite743() : base(7.43,
            new System.Version(3, 5, 5, 1000), new System.Version(2, 6, 0))
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_743,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
