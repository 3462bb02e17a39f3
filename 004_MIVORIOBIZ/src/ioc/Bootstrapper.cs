using System;
using System.Linq;
using DevExpress.Xpo;
using DocumentService.IOC;
using NLog;
using Payroll.EmailService.API;
using Payroll.EmailService.IOC;
using Payroll.EPostService.API;
using Payroll.EPostService.IOC;
using QstTarifService.IOC;
using MIVORIO.BIZ.Mail;
using MIVORIO.BIZ.Service;
using StructureMap;
using StructureMap.Pipeline;

namespace MIVORIO.BIZ.ioc
{
    public static class Bootstrapper
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private static Container _container;
        private static bool _isConfigured;

        private static void Configure()
        {
            Logger.Info("Start configuring IOC for BIZ layer..");
            if (_container == null)
            {
                _container = new Container();
            }

            _container.Configure(c =>
            {
                c.AddRegistry<DocumentServiceRegistry>();
                c.AddRegistry<QstTarifServiceRegistry>();
                // The tariff service reads the master database through the one connection provider of 012.
                c.For<Commons.API.DAL.IConnectionProvider>().Use(() => PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<Commons.API.DAL.IConnectionProvider>());
                // The registries of this assembly that are in the build (BizRegistry is held out).
                c.Scan(s => { s.AssemblyContainingType(typeof(Bootstrapper)); s.LookForRegistries(); s.WithDefaultConventions(); });
                // While BizRegistry is held out: each class of the build as itself (an interface IX as X), a business
                // object once per container as BizRegistry has it; persistent classes are made by their sessions.
                foreach (var type in typeof(Bootstrapper).Assembly.GetExportedTypes()
                    .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any() && !typeof(PersistentBase).IsAssignableFrom(t)))
                {
                    c.For(type, typeof(Basis).IsAssignableFrom(type) || typeof(Model.Basis).IsAssignableFrom(type) ? Lifecycles.Singleton : null).Use(type);
                }
                // The report data providers, builders and ReportDataProvider (the scan above may find the registry first;
                // the container adds a registry once).
                c.AddRegistry<ReportsRegistry>();
                // The formula parser, the report state store and the wage-code mapping migrator are internal, so the loop above
                // does not see them; BizRegistry (SimpleManagerRegistry for the migrator) maps them so.
                c.For<Parser.IParser>().Use<Parser.JintParser>();
                c.For<Service.IReportStateStoreService>().Use<Service.ReportStateStoreService>();
                c.For<Migration.Suites.Client.Impl.LohncodeMappingMigrator>().Use<Migration.Suites.Client.Impl.LohncodeMappingMigrator>();
                // The e-mail and e-post registries receive a factory rather than a config object,
                // so SMTPConfig and EPostConfig are resolved from the container each time a config
                // is requested.
                c.AddRegistry(new EmailServiceRegistry(context => (IEmailConfig)context.GetInstance<SMTPConfig>()));
                c.AddRegistry(new EPostServiceRegistry(context => (IEPostRestConfiguration)context.GetInstance<EPostConfig>()));
            });
            _isConfigured = true;
            Logger.Info("IOC configuration finished");
        }

        public static T GetInstance<T>()
        {
            // Configuration is lazy and happens on the first request.
            if (!_isConfigured)
            {
                Configure();
            }

            // TryGetInstance yields null for a type with no registration, so an unregistered T is
            // turned into an exception here instead of a null reaching the caller.
            T instance = _container.TryGetInstance<T>();

            if (instance == null)
            {
                throw new Exception($"No type {typeof(T)} found in IOC container");
            }
            return instance;
        }

        public static void Dispose()
        {
            // After this the next GetInstance call builds a fresh container and registers
            // everything again; calling Dispose twice without an intervening GetInstance throws
            // because _container is null.
            _isConfigured = false;
            _container.Dispose();
            _container = null;
        }
    }
}
