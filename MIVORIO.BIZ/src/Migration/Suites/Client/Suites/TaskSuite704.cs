/*
 * Defines the 7.04 client suite, assigning Tasks a list with one SqlMigrationTask built from
 * Client_Update_704 and the version-formatted description; the base constructor receives version
 * 7.04, existingVersion 3.2.0.1010 and minimumDotNetVersion 1.5.0.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite704 : TaskSuiteBaseDouble
    {
        public TaskSuite704() : base(
            version: 7.04,
            existingVersion: new System.Version(3, 2, 0, 1010),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {            
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_704, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
