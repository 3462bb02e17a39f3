/*
 * Defines three steps, to database versions 7.46, 7.45 and 7.44. The steps to 7.46 and 7.45 run
 * schema scripts through SchemaTasks, and the step to 7.44 runs an update script through Tasks.
 * Each shows the shared message with its own rendered version. The step to 7.44 passes the same
 * version arguments as the step to 7.43.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.45 auf 7.46
    /// </summary>
    public class TaskSuite746 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite746() : base(7.46,
            new System.Version(3, 5, 8, 1002), new System.Version(2, 6, 0))
        {
            // A schema script only, paired with its own version arguments in the base call.
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_746,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
    /// <summary>
    ///     Aktualisiert die DB von 7.44 auf 7.45
    /// </summary>
    public class TaskSuite745 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite745() : base(7.45,
            new System.Version(3, 5, 8, 1000), new System.Version(2, 6, 0))
        {
            // A schema script only, using different version arguments from the 7.46 step above.
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_745,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
    /// <summary>
    ///     Aktualisiert die DB von 7.43 auf 7.44
    /// </summary>
    public class TaskSuite744 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite744() : base(7.44,
            new System.Version(3, 5, 5, 1000), new System.Version(2, 6, 0))
        {
            // An update script only, unlike the two schema steps above.
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_744,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
