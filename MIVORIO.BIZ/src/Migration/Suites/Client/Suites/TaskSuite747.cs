/*
 * Defines the step to database version 7.47. It is one of the few steps that fill both lists, an
 * update script in Tasks and a schema script in SchemaTasks, and both show the same message.
 */
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    /// <summary>
    ///     Aktualisiert die DB von 7.46 auf 7.47
    /// </summary>
    public class TaskSuite747 : TaskSuiteBaseDouble
    {
        /// <inheritdoc />
        public TaskSuite747() : base(7.47,
            new System.Version(3, 6, 0, 1000), new System.Version(2, 6, 1))
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_747,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
            SchemaTasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Schema_747,
                    string.Format(
                        Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                        VersionRenderer.Invoke(Version)))
            };
        }
    }
}
