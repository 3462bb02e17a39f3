#region

using System;
using System.Collections.Generic;
using System.Data;
using MigrationService.API;
using MigrationService.Impl;
using NLog;
using Payroll.LicenseService.Readers;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.MasterDB.Suites
{
    using Version = System.Version;
	public class TaskSuite1900 : TaskSuiteBaseVersion
	{
		public TaskSuite1900() : base(new Version(1, 9, 0, 0), new Version(3, 4, 0, 1000))
		{
			// Stays null when the read fails or throws, and then the script receives a null
			// @license.
			byte[] licenseData = null;
			try
			{
				var converter = new Payroll.LicenseService.LicenseConverter();
				var licenseReadResult = new LicenseFileReader(converter, new Commons.Service.AppInfoService()).ReadLicense();
				// A read that does not succeed leaves licenseData null and logs nothing.
				if (licenseReadResult.IsSuccess)
				{
					licenseData = converter.WriteLicenseBytes(licenseReadResult.Result);
				}
			}
			catch (Exception exception)
			{
				// Exceptions are logged and not rethrown, so building the suite goes on without
				// the license.
				Logger.ForErrorEvent()
					.Message("Error while migrating license from HD to DB")
					.Exception(exception)
					.Log();
			}

			SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
			{
				new SqlMigrationTask(Resources.MasterDb_Schema_1900 , string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
			Tasks = new List<IMigrationTask>
			{
				new SqlCommandMigrationTask(Resources.MasterDb_Update_1900, 
					string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)),
					new List<SqlCommandArgument>
					{
						new SqlCommandArgument("@license", DbType.Binary, licenseData)
					}
				)
			};
		}
	}
}
