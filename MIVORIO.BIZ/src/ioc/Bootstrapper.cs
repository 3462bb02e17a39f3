using System;
using DocumentService.IOC;
using NLog;
using Payroll.EmailService.API;
using Payroll.EmailService.IOC;
using Payroll.EPostService.API;
using Payroll.EPostService.IOC;
using Payroll.LicenseService.IOC;
using QstTarifService.IOC;
using MIVORIO.BIZ.Mail;
using MIVORIO.BIZ.Service;
using StructureMap;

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
                c.AddRegistry<BizRegistry>();
                c.AddRegistry<LicenseServiceRegistry>();
                c.AddRegistry<ReportsRegistry>();
                // The tariff service reads the master database through the one connection provider of 012.
                c.For<Commons.API.DAL.IConnectionProvider>().Use(() => PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<Commons.API.DAL.IConnectionProvider>());
                // The e-mail and e-post registries receive a factory rather than a config object,
                // so SMTPConfig and EPostConfig are resolved from the container each time a config
                // is requested.
                c.AddRegistry(new EmailServiceRegistry(context => context.GetInstance<SMTPConfig>()));
                c.AddRegistry(new EPostServiceRegistry(context => context.GetInstance<EPostConfig>()));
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
            // turned into an exception here instead of a null reaching the caller. It builds no class
            // that no registry names, so a concrete class is built by GetInstance.
            T instance = typeof(T).IsClass && !typeof(T).IsAbstract ? _container.GetInstance<T>() : _container.TryGetInstance<T>();

            if (instance == null)
            {
                throw new Exception($"No type {typeof(T)} found in IOC container");
            }
            return instance;
        }

        public static void Dispose()
        {
            // After this the next GetInstance call builds a fresh container and registers
            // everything again; calling Dispose when no container exists does nothing.
            _isConfigured = false;
            _container?.Dispose();
            _container = null;
        }
    }
}
