/*
 * Defines the 6.45 client suite; its constructor passes the version triple to TaskSuiteBaseDouble
 * and sets Tasks to one SqlMigrationTask built from the Client_Update_645 resource, described by
 * the shared version-formatted message.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite645 : TaskSuiteBaseDouble
    {
        public TaskSuite645() : base(
            version: 6.45,
            existingVersion: new System.Version(3, 1, 0, 1010),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_645, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
