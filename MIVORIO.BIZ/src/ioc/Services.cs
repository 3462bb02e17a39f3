/*
 * Maps login, credential, backup, log, notification and other service types in the container, most
 * to their own class and the IQstModelService and INotificationsService interfaces to
 * implementations. Any error is logged as fatal and rethrown, stopping container setup.
 */
using NLog;
using MIVORIO.BIZ.Manager;
using MIVORIO.BIZ.Service;
using StructureMap;
using Commons.API.Service;
using Commons.Service.Notifications;

namespace MIVORIO.BIZ.ioc
{
    class Services : Registry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public Services()
        {
            Logger.Debug("Scanning Services");
            try
            {
                For<CredentialsService>().Use<CredentialsService>();
                For<LohnblattPwdService>().Use<LohnblattPwdService>();
                For<Qst2021.API.IQstModelService>().Use<Qst2021.Impl.QstModelService>();
                For<Dao.NebenbeschService>().Use<Dao.NebenbeschService>();
                For<LoginService>().Use<LoginService>();
                For<DbBackupService>().Use<DbBackupService>();
                For<LogService>().Use<LogService>();
                // Singleton gives every consumer one shared instance, so state it holds is seen by
                // all of them; the other entries here use the container's default lifecycle.
                For<INotificationsService>().Use<NotificationsService>().Singleton(); //Momentan singleton. für LohnLaufService.
                For<ParamConfig>().Use<ParamConfig>();
            }
            catch (System.Exception exc)
            {
                Logger.Fatal(exc);
                throw;
            }

            Logger.Debug("Services successfully scanned");
        }
    }
}
