/*
 * Defines the 7.06 client suite, which sets Tasks to a single SqlMigrationTask over
 * Client_Update_706; the empty object initializer leaves the task's properties as its constructor
 * set them.
 */
using MigrationService.Impl;
using MigrationService.API;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite706 : TaskSuiteBaseDouble
    {
        public TaskSuite706() : base(
            version: 7.06,
            existingVersion: new System.Version(3, 2, 0, 1024),
            minimumDotNetVersion: new System.Version(1, 5, 0)
        )
        {            
            Tasks = new List<IMigrationTask>
            {
                new SqlMigrationTask(Resources.Client_Update_706, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                {
                },
            };
        }
    }
}
