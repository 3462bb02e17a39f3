/*
 * Base class for client suites whose version is a double. It maps constructor arguments onto
 * Version, AssemblyVersion and MasterDBVersion.
 */
#region

using System;
using MigrationService.Impl;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client
{
	using Version = System.Version;
	/// <summary>
	/// This suite resembles a migration suite containing double versions
	/// </summary>
	public abstract class TaskSuiteBaseDouble: MigrationTaskSuite<double>
	{
		/// <summary>
		/// The third argument is stored as MasterDBVersion.
		/// </summary>
		public TaskSuiteBaseDouble(double version, Version existingVersion, Version minimumDotNetVersion) : base(VersionRenderer)
		{
			Version = version;
			AssemblyVersion = existingVersion;
			MasterDBVersion = minimumDotNetVersion;
		}

		/// <summary>
		/// The invariant culture keeps the decimal point, so 8.01 renders as 8.01 rather than 8,01
		/// under a German locale.
		/// </summary>
		protected static Func<double, string> VersionRenderer = (v) => v.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}
