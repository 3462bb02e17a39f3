/*
 * Client suite 8.0 for application build 4.0.0.1000. Besides its data and schema scripts, it
 * includes RemoveDuplicateNationalities as a class task, listed after the data script.
 */
#region

using System;
using System.Collections.Generic;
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
	public class TaskSuite800 : TaskSuiteBaseDouble
	{
		/// <summary>
		/// Client suite 8.0; it requires master database 2.6.4, as suite 7.51 before it does.
		/// </summary>
		public TaskSuite800() : base(8.0, new Version(4, 0, 0, 1000), new Version(2, 6, 4))
		{
			// Data tasks can mix SQL scripts and C# steps. Here a ClassMigrationTask wraps the
			// ISqlExecutable with its own progress message.
			Tasks = new List<global::MigrationService.API.IMigrationTask>
			{
				new SqlMigrationTask(Resources.Client_Update_800, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version))),
				new ClassMigrationTask(new RemoveDuplicateNationalities(), Resources.TaskSuite800_TaskSuite800_Nationalitäten_werden_nach_IsoCode_aufgeräumt)
			};
			SchemaTasks = new List<global::MigrationService.API.IMigrationTask>
			{
				// The schema script is kept in its own list, apart from the data tasks above.
				new SqlMigrationTask(Resources.Client_Schema_800, string.Format(Resources.Datenbank_wird_auf_Version__0__aktualisiert, VersionRenderer(Version)))
			};
		}
	}
}
