/*
 * Runs migrations on one client database whose versions are doubles. The constructor first finds
 * every concrete, non-nested-private type in the executing assembly that implements the suite
 * interface, creates each one with its parameterless constructor, orders them by version and takes
 * the highest as the target. It then reads the current version in a short-lived unit of work. The
 * overrides select only suites newer than that version, render versions, and record both the
 * database version and the application and master database version pairs after a suite runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using Commons.API.Model;
using DevExpress.Xpo;
using MigrationService.API;
using MigrationService.Impl;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model.Xml;

namespace MIVORIO.BIZ.Migration
{
    using Client = Model.Xml.Client;
    using AppDbVersion = global::MigrationService.Impl.AppDbVersion;

    internal class ClientChannel : MigrationPipeline<Double>
    {
        #region members

        /// <summary>
        /// Resolved from the container when the instance is created, before the constructor body
        /// calls Init.
        /// </summary>
        private readonly Version _versionDao = Bootstrapper.GetInstance<Version>();
        private readonly AppDBVersionDao _appDbVersionDao = Bootstrapper.GetInstance<AppDBVersionDao>();
        private readonly AppMasterDBVersionDao _appMasterDbVersionDao = Bootstrapper.GetInstance<AppMasterDBVersionDao>();

        #endregion

        #region ctor

        public ClientChannel (Client client, IDbServer server) : base(server, client.Catalog)
        {
            Init();
            using (UnitOfWork uow = NewUow())
            {
                this.CurrentVersion = _versionDao.GetDatabaseVersion(uow);
            }

        }

        #endregion

        public override List<IMigrationTaskSuite<Double>> ExecutableTaskSuites => base.ExecutableTaskSuites;

        private void Init ()
        {
            Type genericType = typeof (IMigrationTaskSuite<Double>);
            // Scans every type in the executing assembly, so any new concrete suite is picked up
            // without being registered.
            List <Type> taskSuiteTypes = Assembly.GetExecutingAssembly().GetTypes().Where(p => genericType.IsAssignableFrom(p))
                .Where(t => !t.IsAbstract && !t.IsNestedPrivate).ToList();
            List<IMigrationTaskSuite<Double>> suites = new List<IMigrationTaskSuite<Double>>(taskSuiteTypes.Count());
            taskSuiteTypes.ForEach( 
                x =>
                    {
                        Logger.Debug("Adding Migration Suite " + x.FullName);
                        var suite = (IMigrationTaskSuite<Double>) Activator.CreateInstance(x);
                        suites.Add(suite);
                    }
                    );
            Suites = suites.OrderBy(x => x.Version).ToList();
            // If no suite type is found, Max throws on the empty list and the constructor fails.
            TargetVersion = Suites.Max(x => x.Version);
        }
        
        public override void UpDateVersion (UnitOfWork uow, Double version)
        {
            // Zero or negative versions are never written.
            if (version <= 0)
                return;
            
            // Null when the process has no entry assembly; the null is passed on as it is.
            var versionInfo = Assembly.GetEntryAssembly()?.GetName().Version;
            _versionDao.SaveDatabaseVersion(uow, version, versionInfo);
        }

        public override string RenderVersion (Double version)
        {
            // Invariant culture keeps the decimal point, so 6.03 renders as "6.03" whatever the
            // machine locale.
            return version.ToString(CultureInfo.InvariantCulture);
        }

        public override bool IsCompatible (Double version, Double currentversion)
        {
            // Strictly greater, so with a current version of 6.03, a 6.04 suite runs and a 6.03
            // suite does not run again.
            return version > currentversion;
        }

        public override void UpDateAppDBVersion(UnitOfWork uow, IMigrationTaskSuite<double> suite)
        {
            // Suites at 6.03 or lower write no version pair; 6.04 and higher save one row in each
            // table.
            if(suite.Version <= 6.03)
                return;

            _appDbVersionDao.Save(uow, new AppDbVersion {Application = suite.AssemblyVersion, ClientDB = suite.Version });
            _appMasterDbVersionDao.Save(uow, new AppMasterDbVersion() { Application = suite.AssemblyVersion, MasterDB = suite.MasterDBVersion });
            
        }

        public override string ToString ()
        {
            return "ClientChannel[Client:" + this.Client + ", Server: " + this.Server.Name + ", Version: " +
                   RenderVersion(this.CurrentVersion)+"]";
        }
    }
}
