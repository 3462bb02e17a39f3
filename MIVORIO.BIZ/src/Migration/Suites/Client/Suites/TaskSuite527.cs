/*
 * Defines the suite for 5.27 with version 2.1.1.1001 and third argument 1.1.0. SchemaTasks holds
 * one SqlMigrationTask over Client_Schema_527. Tasks holds four ClassMigrationTask steps, each
 * wrapping a new object together with its own message resource.
 */
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;
using System.Collections.Generic;

using MigrationService.API;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    public class TaskSuite527 : TaskSuiteBaseDouble
    {

        public TaskSuite527() : base(5.27, new System.Version(2, 1, 1, 1001), new System.Version(1,1,0))
        {
            SchemaTasks = new List<IMigrationTask>()
            {
                new SqlMigrationTask(Resources.Client_Schema_527, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
            };

           // The four steps keep list order: LcHistoryMappingFix, then
           // Lohnarten96940_96960_Fix, then OrtschaftenMigration, then FilterMigration.
           Tasks = new List<IMigrationTask>()
            {
                new ClassMigrationTask(new LcHistoryMappingFix(), Resources.TaskSuite527_TaskSuite527_LohncodeHistory_mappings_aktualisieren),
                new ClassMigrationTask(new Lohnarten96940_96960_Fix(), Resources.TaskSuite527_TaskSuite527_Lohnarten_aktualisieren),
                new ClassMigrationTask(new OrtschaftenMigration(), Resources.TaskSuite527_TaskSuite527_Ortschaften_aktualisieren),
                new ClassMigrationTask(new FilterMigration(), Resources.TaskSuite527_TaskSuite527_Filter_aktualisieren),
            };
        }
    }
}
