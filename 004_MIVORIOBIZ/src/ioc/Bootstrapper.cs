using System;
using System.Linq;
using DocumentService.IOC;
using NLog;
using Payroll.EmailService.API;
using Payroll.EmailService.IOC;
using QstTarifService.IOC;
using MIVORIO.BIZ.Mail;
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
                // The registries of this assembly that are in the build (BizRegistry and ReportsRegistry are held out).
                c.Scan(s => { s.AssemblyContainingType(typeof(Bootstrapper)); s.LookForRegistries(); s.WithDefaultConventions(); });
                // While BizRegistry is held out: the DAOs, services and business objects in the build, each as itself (an
                // interface IX as X), with BizRegistry's lifetimes (a business object once per container).
                foreach (var type in typeof(Bootstrapper).Assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract))
                {
                    if (typeof(Basis).IsAssignableFrom(type) || typeof(Model.Basis).IsAssignableFrom(type)) c.For(type, Lifecycles.Singleton).Use(type);
                    else if (IsDao(type) || type.Name.EndsWith("Dao") || type.Name.EndsWith("Service")) c.For(type).Use(type);
                }
                // The e-mail registry receives a factory rather than a config object, so SMTPConfig
                // is resolved from the container each time a config is requested.
                c.AddRegistry(new EmailServiceRegistry(context => (IEmailConfig)context.GetInstance<SMTPConfig>()));
            });
            _isConfigured = true;
            Logger.Info("IOC configuration finished");
        }

        private static bool IsDao(Type type) => type != null && (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dao.BaseDao<,>) || IsDao(type.BaseType));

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
