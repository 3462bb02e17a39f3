#region

using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using NLog;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
	public class TaskSuite2200 : TaskSuiteBaseVersion
	{
		/// <summary>
		/// Master database suite for version 2.2, tied to application build 3.5.0.1000.
		/// </summary>
		public TaskSuite2200() : base(new Version(2, 2, 0, 0), new Version(3, 5, 0, 1000))
		{
			// The schema script and the data update each get their own list, so structure and data
			// changes stay separate.
			SchemaTasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Schema_2200, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
			Tasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Update_2200, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
