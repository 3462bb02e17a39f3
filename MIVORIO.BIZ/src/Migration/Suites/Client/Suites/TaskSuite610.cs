/*
 * Declares the client-database upgrade steps from 6.1 to 6.41, one class per step. Each
 * constructor passes a step number and two Version values to TaskSuiteBaseDouble, then fills
 * SchemaTasks, Tasks or both with migration tasks. A SQL task pairs an embedded script from
 * Resources with a progress message, built by formatting the suite's Version through
 * VersionRenderer. A class task wraps a code-based migrator object with a label; the one whose
 * code is shown implements ISqlExecutable. The suites share no state, and nothing runs here: each
 * constructor only builds its own lists, in the written order, and some steps leave SchemaTasks or
 * Tasks unassigned.
 */
using System;
using System.Collections.Generic;
using Commons;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    using Version = System.Version;
    /// <summary>
    /// Step 6.10 carries only its schema script and does not assign Tasks.
    /// </summary>
    public class TaskSuite610 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The step number is a double, so 6.10 is written 6.1. Numerically the steps still compare
        /// as 6.1 &lt; 6.11 &lt; 6.19 &lt; 6.2, which matches the class-name order. A new step
        /// written 6.10 would be the same value as this one. The two Version arguments start at
        /// 3.0.0.1000 and 1.1.0 and are raised in later suites.
        /// </summary>
        public TaskSuite610() : base(6.1, new Version(3, 0, 0, 1000), new Version(1, 1, 0))
        {
            // The message is formatted once, at construction, from the Version held by the base
            // class. It therefore shows the step number given to base, in whatever form
            // VersionRenderer produces.
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_610,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    
    /// <summary>
    /// Step 6.11 has the same layout as 6.10 with script Client_Schema_611.
    /// </summary>
    public class TaskSuite611 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// Both Version arguments are unchanged from 6.10.
        /// </summary>
        public TaskSuite611() : base(6.11, new Version(3, 0, 0, 1000), new Version(1, 1, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_611,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }

	/// <summary>
	/// Step 6.12 pairs its schema script with a code-based QST code refresh and has no update SQL
	/// script.
	/// </summary>
	public class TaskSuite612 : TaskSuiteBaseDouble
	{
		/// <summary>
		/// The Version arguments remain 3.0.0.1000 and 1.1.0.
		/// </summary>
		public TaskSuite612() : base(6.12, new Version(3, 0, 0, 1000), new Version(1, 1, 0))
		{
			SchemaTasks = new List<IMigrationTask>
				{
					new SqlMigrationTask(
						Resources.Client_Schema_612,
						string.Format(
							Resources.Datenbank_wird_auf_Version__0__aktualisiert,
							VersionRenderer(Version)))
				};
			// QstCodeMigrator is wrapped in a ClassMigrationTask. Its label is the resource named
			// for 6.13, and 6.18 uses the same resource, so both QST refreshes show identical
			// progress text.
			Tasks = new List<IMigrationTask>
			{
				// Update existing QST Codes
				
					new ClassMigrationTask(
						new QstCodeMigrator(),
						Resources.TaskSuite613_TaskSuite613_QST_Codes_aktualisieren)
			};
		}
	}

    /// <summary>
    /// Step 6.13 is the first to carry both an update script and a code-based fix after its schema
    /// script.
    /// </summary>
    public class TaskSuite613 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// From here the third Version argument is 1.2.0 instead of 1.1.0; the second stays at
        /// 3.0.0.1000.
        /// </summary>
        public TaskSuite613() : base(6.13, new Version(3, 0, 0, 1000), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_613,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            // Client_Update_613 is listed ahead of LcHistoryMappingFix. If the list is
            // processed in order, the mapping fix sees data already changed by that script.
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_613,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version))),
                            new ClassMigrationTask(
                                new LcHistoryMappingFix(),
                                Resources.TaskSuite527_TaskSuite527_LohncodeHistory_mappings_aktualisieren)
                        };
        }
    }

	/// <summary>
	/// Step 6.14 repeats the 6.13 pair of data tasks in a different order.
	/// </summary>
	public class TaskSuite614 : TaskSuiteBaseDouble
	{
		/// <summary>
		/// The second Version argument moves to build 1003 here.
		/// </summary>
		public TaskSuite614() : base(6.14, new Version(3, 0, 0, 1003), new Version(1, 2, 0))
			{
				SchemaTasks = new List<IMigrationTask>
				{
					new SqlMigrationTask(
						Resources.Client_Schema_614,
						string.Format(
							Resources.Datenbank_wird_auf_Version__0__aktualisiert,
							VersionRenderer(Version)))
				};
            // LcHistoryMappingFix is listed before Client_Update_614, the reverse of 6.13. A
            // database upgraded through both 6.13 and 6.14 is handed the same fix twice, so any
            // change to LcHistoryMappingFix affects both steps.
            Tasks = new List<IMigrationTask>
                        {
                            new ClassMigrationTask(
                                new LcHistoryMappingFix(),
                                Resources.TaskSuite527_TaskSuite527_LohncodeHistory_mappings_aktualisieren),
                            new SqlMigrationTask(
                                Resources.Client_Update_614,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                            
                        };
        }
	}

    /// <summary>
    /// Steps 6.15 and 6.16 carry schema scripts only.
    /// </summary>
    public class TaskSuite615 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The Version arguments are kept from 6.14: 3.0.0.1003 and 1.2.0.
        /// </summary>
        public TaskSuite615() : base(6.15, new Version(3, 0, 0, 1003), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_615,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }

    /// <summary>
    /// Schema script only, with the same Version arguments as 6.15.
    /// </summary>
    public class TaskSuite616 : TaskSuiteBaseDouble
    {
        public TaskSuite616() : base(6.16, new Version(3, 0, 0, 1003), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_616,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }

    /// <summary>
    /// Step 6.17 adds the update script Client_Update_617 after its schema script.
    /// </summary>
    public class TaskSuite617 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The second Version argument rises to build 1004.
        /// </summary>
        public TaskSuite617() : base(6.17, new Version(3, 0, 0, 1004), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_617,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            // The only data task is a SQL script; there is no code-based fix in this step.
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_617,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }

    /// <summary>
    /// Step 6.18 assigns no SchemaTasks and consists of a single code-based task.
    /// </summary>
    public class TaskSuite618 : TaskSuiteBaseDouble
    {
        public TaskSuite618() : base(6.18, new Version(3, 0, 0, 1004), new Version(1, 2, 0))
        {
            // QstCodeMigratorKorr is a separate migrator from the QstCodeMigrator used in 6.12,
            // but it carries the same label.
            Tasks = new List<IMigrationTask>
            {
                // Update existing QST Codes
                
                    new ClassMigrationTask(
                        new QstCodeMigratorKorr(),
                        Resources.TaskSuite613_TaskSuite613_QST_Codes_aktualisieren)
            };
        }
    }

    /// <summary>
    /// Step 6.19 has a schema script followed by the update script Client_Update_619.
    /// </summary>
    public class TaskSuite619 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The second Version argument moves to build 1006.
        /// </summary>
        public TaskSuite619() : base(6.19, new Version(3, 0, 0, 1006), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_619,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_619,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }

    /// <summary>
    /// The step number is written 6.2, which compares above 6.19 and below 6.21, so it sits where
    /// 6.20 belongs.
    /// </summary>
    public class TaskSuite620 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The second Version argument moves to build 1008.
        /// </summary>
        public TaskSuite620() : base(6.2, new Version(3, 0, 0, 1008), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_620,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            // Client_Update_620 is listed before CreateMissingQstCodeHistory. That task adds
            // history rows for employees with a positive fk_qst and no entry in
            // sal_mitarbQstCodeHist. Its label is a literal string, not a Resources entry like the
            // other class tasks.
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_620,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version))),
                            new ClassMigrationTask(
                                new CreateMissingQstCodeHistory(),
                                "QST-Code History aktualisieren")

                        };
        }
    }

    /// <summary>
    /// Step 6.21 combines a schema script, an update script and a report-category migration.
    /// </summary>
    public class TaskSuite621 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The second Version argument moves to build 1010.
        /// </summary>
        public TaskSuite621() : base(6.21, new Version(3, 0, 0, 1010), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_621,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            // ReportCategoryMigrator follows Client_Update_621 in the list, and its label comes
            // from Resources.
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_621,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version))),
                new ClassMigrationTask(
                         new ReportCategoryMigrator(),
                         Resources.TaskSuite621_TaskSuite621_Report_Kategorien_aktualisieren)
                        };
        }
    }

    /// <summary>
    /// Steps 6.22 and 6.23 carry schema scripts only and share build 1011.
    /// </summary>
    public class TaskSuite622 : TaskSuiteBaseDouble
    {
        public TaskSuite622() : base(6.22, new Version(3, 0, 0, 1011), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_622,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    /// <summary>
    /// Same Version arguments as 6.22; only Client_Schema_623 is assigned.
    /// </summary>
    public class TaskSuite623 : TaskSuiteBaseDouble
    {
        public TaskSuite623() : base(6.23, new Version(3, 0, 0, 1011), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_623,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    /// <summary>
    /// Step 6.24 keeps build 1011 and adds the update script Client_Update_624.
    /// </summary>
    public class TaskSuite624 : TaskSuiteBaseDouble
    {
        public TaskSuite624() : base(6.24, new Version(3, 0, 0, 1011), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_624,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_624,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }

    /// <summary>
    /// Step 6.25 has a schema script only, with the second Version argument at build 1018.
    /// </summary>
    public class TaskSuite625 : TaskSuiteBaseDouble
    {
        public TaskSuite625() : base(6.25, new Version(3, 0, 0, 1018), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_625,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }

    /// <summary>
    /// Step 6.26 has a schema script only, with build 1019.
    /// </summary>
    public class TaskSuite626 : TaskSuiteBaseDouble
    {
        public TaskSuite626() : base(6.26, new Version(3, 0, 0, 1019), new Version(1, 2, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_626,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    /// <summary>
    /// Step 6.27 has a schema script only.
    /// </summary>
    public class TaskSuite627 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The second Version argument is 3.0.0.1020, and the third becomes 1.3.0.
        /// </summary>
        public TaskSuite627() : base(6.27, new Version(3, 0, 0, 1020), new Version(1, 3, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_627,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    /// <summary>
    /// Step 6.28 keeps the 6.27 Version arguments and carries only its schema script.
    /// </summary>
    public class TaskSuite628 : TaskSuiteBaseDouble
    {
        public TaskSuite628() : base(6.28, new Version(3, 0, 0, 1020), new Version(1, 3, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_628,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    /// <summary>
    /// Step 6.29 moves the second Version argument to build 1021, again with a schema script only.
    /// </summary>
    public class TaskSuite629 : TaskSuiteBaseDouble
    {
        public TaskSuite629() : base(6.29, new Version(3, 0, 0, 1021), new Version(1, 3, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_629,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
        }
    }
    /// <summary>
    /// Step 6.30 assigns no SchemaTasks; it carries only the update script Client_Update_630.
    /// </summary>
    public class TaskSuite630 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The step number is written 6.3. The second Version argument changes to 3.0.1.1000.
        /// </summary>
        public TaskSuite630() : base(6.3, new Version(3, 0, 1, 1000), new Version(1, 3, 0))
        {
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_630,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }
    /// <summary>
    /// Step 6.31 carries only the update script Client_Update_631.
    /// </summary>
    public class TaskSuite631 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The Version arguments here are 3.0.2.1005 and 1.3.0.
        /// </summary>
        public TaskSuite631() : base(6.31, new Version(3, 0, 2, 1005), new Version(1, 3, 0))
        {
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_631,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }

    /// <summary>
    /// Step 6.40 carries only the update script Client_Update_640.
    /// </summary>
    public class TaskSuite640 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The step number is written 6.4. The Version arguments are 3.0.2.1000 and 1.5.0.
        /// </summary>
        public TaskSuite640() : base(6.4, new Version(3, 0, 2, 1000), new Version(1, 5, 0))
        {
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_640,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }

    /// <summary>
    /// Step 6.41 has both a schema script and an update script.
    /// </summary>
    public class TaskSuite641 : TaskSuiteBaseDouble
    {
        /// <summary>
        /// The Version arguments are the same as for 6.40.
        /// </summary>
        public TaskSuite641() : base(6.41, new Version(3, 0, 2, 1000), new Version(1, 5, 0))
        {
            SchemaTasks = new List<IMigrationTask>
                              {
                                  new SqlMigrationTask(
                                      Resources.Client_Schema_641,
                                      string.Format(
                                          Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                          VersionRenderer(Version)))
                              };
            // Client_Update_641 sits in Tasks, separately from Client_Schema_641 in SchemaTasks.
            Tasks = new List<IMigrationTask>
                        {
                            new SqlMigrationTask(
                                Resources.Client_Update_641,
                                string.Format(
                                    Resources.Datenbank_wird_auf_Version__0__aktualisiert,
                                    VersionRenderer(Version)))
                        };
        }
    }
}
