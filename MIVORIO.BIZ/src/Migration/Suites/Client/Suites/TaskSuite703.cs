/*
 * Defines the 7.03 client suite, which returns to Tasks instead of SchemaTasks and fills it with
 * one SqlMigrationTask for the Client_Update_703 resource.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite703 : TaskSuiteBaseDouble
    {
        public TaskSuite703() : base(
            version: 7.03,
            existingVersion: new System.Version(3, 2, 0, 1008),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {            
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_703, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
