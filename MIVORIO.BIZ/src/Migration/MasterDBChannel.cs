/*
 * Drives migration of the master database, whose version is a System.Version kept in a version
 * table behind a version service rather than a Double. The constructor first collects the suites
 * and only then reads the current version and derives the target from them. IsCompatible admits
 * only suites strictly above the current version. UpDateVersion rewrites the first version row,
 * and UpDateAppDBVersion records the application version each suite pairs with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Commons.API.Model;
using DevExpress.Xpo;
using MigrationService.API;
using MigrationService.Impl;
using PayrollAdminBIZ.API.Config;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Migration
{
    using Version = System.Version;
    class MasterDBChannel : MigrationPipeline<Version>
    {
        #region members

        /// <summary>
        /// Resolved from the payroll admin container, not this assembly's. Its GetAll supplies the
        /// version row read in the constructor and rewritten in UpDateVersion.
        /// </summary>
        private readonly IVersionService _versionService = PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<IVersionService>();
        private readonly AppMasterDBVersionDao _appMasterDbVersionDao = ioc.Bootstrapper.GetInstance<AppMasterDBVersionDao>();

        #endregion

        #region ctor

        /// <summary>
        /// The catalog is the fixed master database name from the MasterDB settings rather than a
        /// client catalog.
        /// </summary>
        public MasterDBChannel(IDbServer server) : base(server, MasterDB.Database)
        {
            // Init has to run first, because the target version computed below reads Suites.
            this.Init();

            // First throws if the version table is empty, so the master database must hold a
            // version row.
            this.CurrentVersion = _versionService.GetAll().First().Version;
            // With no master suites the target equals the current version, so nothing runs and
            // Check passes.
            this.TargetVersion = Suites.Any() ? Suites.OrderByDescending(x => x.Version).First().Version : this.CurrentVersion;
        }

        #endregion

        private void Init()
        {
            Type genericType = typeof(IMigrationTaskSuite<Version>);
            // Abstract bases such as TaskSuiteBaseVersion and private nested types are skipped.
            // Each remaining suite needs a public parameterless constructor for
            // Activator.CreateInstance.
            List<Type> taskSuiteTypes = Assembly.GetExecutingAssembly().GetTypes().Where(p => genericType.IsAssignableFrom(p))
                .Where(t => !t.IsAbstract && !t.IsNestedPrivate).ToList();
            List<IMigrationTaskSuite<Version>> suites = new List<IMigrationTaskSuite<Version>>(taskSuiteTypes.Count());
            taskSuiteTypes.ForEach(
                x =>
                {
                    Logger.Debug("Adding Master DB Migration Suite " + x.FullName);
                    var suite = (IMigrationTaskSuite<Version>)Activator.CreateInstance(x);
                    suites.Add(suite);
                }
                    );
            // Unlike the client channel, TargetVersion is set in the constructor after the current
            // version is read.
            Suites = suites.OrderBy(x => x.Version).ToList();
        }

        public override string RenderVersion(Version version)
        {
            return version?.ToString(2);
        }

        public override bool IsCompatible(Version version, Version currentversion)
        {
            // System.Version compares component by component, so 2.10 ranks above 2.9, unlike a
            // Double where 2.10 equals 2.1.
            return version > currentversion;
        }

        public override void UpDateVersion(UnitOfWork uow, Version version)
        {
            // Only the first version row is updated.
            var dbVersionEntry = _versionService.GetAll().First();
            // The new version goes on the entry just read, and the version service's Save persists
            // it.
            dbVersionEntry.Version = version;
            _versionService.Save(dbVersionEntry);
        }

        public override void UpDateAppDBVersion(UnitOfWork uow, IMigrationTaskSuite<Version> suite)
        {
            // Every master suite writes a row here, with no version floor like the 6.03 cutoff in
            // the client channel.
            _appMasterDbVersionDao.Save(uow, new AppMasterDbVersion { Application = suite.AssemblyVersion, MasterDB = suite.MasterDBVersion });
        }

        public override string ToString()
        {
            return "MasterDBChannel[Client:" + this.Client + ", Server: " + this.Server.Name + ", Version: " +
                   RenderVersion(this.CurrentVersion) + "]";
        }
    }
}
