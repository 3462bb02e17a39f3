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
	public class TaskSuite1700 : TaskSuiteBaseVersion
	{
		/// <summary>
		/// Master database suite for version 1.7; it has only a data update script and no schema
		/// step.
		/// </summary>
		public TaskSuite1700() : base(new Version(1, 7, 0, 0), new Version(3, 3, 0, 1000))
		{
			Tasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Update_1700, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
