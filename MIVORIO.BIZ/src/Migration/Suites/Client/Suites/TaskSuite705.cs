/*
 * Defines the 7.05 client suite, whose Tasks holds one SqlMigrationTask for the Client_Update_705
 * resource with a description carrying the rendered Version.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite705 : TaskSuiteBaseDouble
    {
        public TaskSuite705() : base(
            version: 7.05,
            existingVersion: new System.Version(3, 2, 0, 1024),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {            
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_705, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
