/*
 * Base for master database suites that use System.Version. It fixes the version, the assembly
 * version and a two-part renderer.
 */
using System;
using MigrationService.Impl;

namespace MIVORIO.BIZ.Migration.Suites.MasterDB
{
    using Version = System.Version;
    public abstract class TaskSuiteBaseVersion : MigrationTaskSuite<Version>
    {
        protected static Func<Version, String> VersionRenderer = v => v?.ToString(2);

        public TaskSuiteBaseVersion (Version version, Version assemblyVersion) : base(VersionRenderer)
        {
            Version = version;
            AssemblyVersion = assemblyVersion;
        }
    }
}
