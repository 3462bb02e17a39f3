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
	public class TaskSuite2000 : TaskSuiteBaseVersion
	{
		/// <summary>
		/// Master database suite for version 2.0, tied to application build 3.4.0.1002.
		/// </summary>
		public TaskSuite2000() : base(new Version(2, 0, 0, 0), new Version(3, 4, 0, 1002))
		{
			// The schema and data scripts each go in their own list.
			SchemaTasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Schema_2000, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
			Tasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Update_2000, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
