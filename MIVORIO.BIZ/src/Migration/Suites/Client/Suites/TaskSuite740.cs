/*
 * Client suite 7.4, which requires application build 3.5.0.1005 and master database 2.0.0. It
 * holds one data script and one schema script in separate lists.
 */
#region

using System;
using System.Collections.Generic;
using MigrationService.Impl;
using MIVORIO.BIZ.Migration.Suites.Client;
using MIVORIO.BIZ.Migration.Suites.Client.Suites;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    using Version = System.Version;
	public class TaskSuite740 : TaskSuiteBaseDouble
	{
		public TaskSuite740() : base(7.4, new Version(3, 5, 0, 1005), new Version(2, 0, 0))
		{
			Tasks = new List<global::MigrationService.API.IMigrationTask>
                {
                    // VersionRenderer uses the invariant culture, so the message shows 7.4 in any
                    // locale.
                    new SqlMigrationTask(Resources.Client_Update_740, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
                };
			SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
			{
				// The schema script uses the same progress message as the data script.
				new SqlMigrationTask(Resources.Client_Schema_740, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
