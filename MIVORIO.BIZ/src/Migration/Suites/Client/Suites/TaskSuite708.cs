/*
 * Defines the 7.08 client suite, which gives Tasks one SqlMigrationTask for Client_Update_708
 * described by the shared version message.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite708 : TaskSuiteBaseDouble
    {
        public TaskSuite708() : base(
            version: 7.08,
            existingVersion: new System.Version(3, 3, 0, 1000),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {            
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_708, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
