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
	public class TaskSuite2100 : TaskSuiteBaseVersion
	{
		/// <summary>
		/// Master database suite for version 2.1; it shares build 3.4.0.1002 with 2.0 and has only
		/// a data update.
		/// </summary>
		public TaskSuite2100() : base(new Version(2, 1, 0, 0), new Version(3, 4, 0, 1002))
		{
			Tasks = new List<IMigrationTask>
				{
					new SqlMigrationTask(Resources.MasterDb_Update_2100, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
				};
		}
	}
}
