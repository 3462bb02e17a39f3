/*
 * Defines the step to database version 7.51, which runs one schema script and shows a progress
 * message with the rendered target version.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.50 auf 7.51
    /// </summary>
    public class TaskSuite751 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite751() : base(7.51,
            new System.Version(3, 7, 2, 1000), new System.Version(2, 6, 4))
        {
            // The resource message is a format string, and its placeholder gets the target version
            // from VersionRenderer.
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_751,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
