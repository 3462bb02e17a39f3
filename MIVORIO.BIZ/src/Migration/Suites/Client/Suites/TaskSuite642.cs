/*
 * Defines the client migration suite for version 6.42: the constructor hands its version,
 * existingVersion and minimumDotNetVersion to TaskSuiteBaseDouble and fills Tasks with one
 * SqlMigrationTask.
 */
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite642 : TaskSuiteBaseDouble
    {
        public TaskSuite642() : base(
            version: 6.42, 
            existingVersion: new System.Version(3, 1, 0, 1000), 
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            Tasks = new List<global::MigrationService.API.IMigrationTask>
            {
                // The description passes the rendered Version to string.Format as its only
                // argument.
                new SqlMigrationTask(Resources.Client_Update_642, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
