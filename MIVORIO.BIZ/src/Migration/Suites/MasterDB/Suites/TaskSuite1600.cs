#region

using System;
using System.Collections.Generic;
using NLog;
using Payroll.LicenseService.API;
using Payroll.LicenseService.Model;
using Payroll.LicenseService.Readers;
using Commons.API.Service;
using Commons.Service;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
	public class TaskSuite1600 : TaskSuiteBaseVersion
	{
		public TaskSuite1600() : base(new Version(1, 6, 0, 0), new Version(3, 3, 0, 1000))
		{
			// SchemaTasks and Tasks are separate lists, each holding one SQL script. Both carry
			// the same message with the rendered version.
			SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
			{
				new global::MigrationService.Impl.SqlMigrationTask(Resources.MasterDb_Schema_1600, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
			Tasks = new List<global::MigrationService.API.IMigrationTask>
			{
				new global::MigrationService.Impl.SqlMigrationTask(Resources.MasterDb_Update_1600, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
