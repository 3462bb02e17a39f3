/*
 * Defines three consecutive steps, to database versions 7.50, 7.49 and 7.48. The first two run
 * update scripts through Tasks, and 7.48 runs a schema script through SchemaTasks. Each step shows
 * the same resource message, filled with its own rendered version. The literal 7.50 is the double
 * 7.5, so any text shown for it comes from VersionRenderer.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.49 auf 7.50
    /// </summary>
    public class TaskSuite750 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite750() : base(7.50,
            new System.Version(3, 7, 1, 1002), new System.Version(2, 6, 4))
        {
            // An update script only, with no schema step for this version.
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_750,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
    /// <summary>
    ///     Aktualisiert die DB von 7.48 auf 7.49
    /// </summary>
    public class TaskSuite749 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite749() : base(7.49,
            new System.Version(3, 7, 0, 1002), new System.Version(2, 6, 2))
        {
            // An update script only, paired with its own version arguments in the base call.
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_749,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
    /// <summary>
    ///     Aktualisiert die DB von 7.47 auf 7.48
    /// </summary>
    public class TaskSuite748 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite748() : base(7.48,
            new System.Version(3, 7, 0, 1000), new System.Version(2, 6, 2))
        {
            // A schema script only, while the two steps above use update scripts.
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_748,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
