#region

using System;
using System.Collections.Generic;
using MigrationService.API;
using MigrationService.Impl;
using NLog;
using MIVORIO.BIZ.Migration.Suites.Client;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Migration.Suites.Client.Suites;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Suites
{
    using Version = System.Version;
	public class TaskSuite801 : TaskSuiteBaseDouble
	{
		/// <summary>
		/// Client suite 8.01, tied to application build 4.0.0.1000 and master database version
		/// 2.6.4; it runs a single data script.
		/// </summary>
		public TaskSuite801() : base(8.01, new Version(4, 0, 0, 1000), new Version(2, 6, 4))
		{
			Tasks = new List<IMigrationTask>
			{
				new SqlMigrationTask(Resources.Client_Update__801, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version))),
			};
		}
	}
}
