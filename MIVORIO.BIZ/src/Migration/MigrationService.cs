/*
 * Coordinates upgrading one master database and a set of client databases through a
 * MigrationEngine. Initialize builds the engine with one master channel and one channel per
 * client, reading each current version on the way; every other member reads that engine, so
 * Initialize must come first. Check and HandleError compare current with target versions and
 * report problems into Errors. TryUpdatingSchema runs the schema step, and GetMigrationActions
 * returns deferred actions, master first, that run each pipeline and turn a failure into an error
 * log. Errors only grows here; no member clears it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.API;
using MigrationService;
using MigrationService.API;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.BIZ.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model.Xml;

namespace MIVORIO.BIZ.Migration
{
    using Client = Model.Xml.Client;
    using IClient = PayrollAdminBIZ.API.Model.IClient;

    public class MigrationService : IPrecondition
    {
        #region members 

        /// <summary>
        /// Reads the client database version as a Double. In this class it is used only to report
        /// the version after a client migration fails.
        /// </summary>
        private readonly Version _versionDao = Bootstrapper.GetInstance<Version>();

        /// <summary>
        /// Null until Initialize runs, and every other method dereferences it.
        /// </summary>
        private MigrationEngine _engine;
        /// <summary>
        /// Filled by Check and HandleError. Messages from earlier calls stay in the list unless the
        /// caller replaces it.
        /// </summary>
        public List<string> Errors { get; set; } = new List<string>();
        #endregion

        #region members constants

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Handed to the engine in Initialize, and to the master and client pipelines by
        /// GetMigrationActions.
        /// </summary>
        public event EventHandler<ProgressEventArgs> NotifyProgress;

        #region access

        /// <summary>
        /// Lowest client version accepted by Check and DoesNotMeetMinDBVersionRequiremets. It is
        /// compared as a Double, so 6.41 fails and 6.42 passes.
        /// </summary>
        public const Double MinSupprtedVersion = 6.42;

        #endregion

        #region methods

        /// <summary>
        /// Must run before any other member, since they all use the engine built here; clients may
        /// be null or empty to upgrade only the master database.
        /// </summary>
        public void Initialize (string masterDB, List <Client> clients = null)
        {
            // Client names are joined only for the log line, so clients A and B give "A,B".
            string currentClients = clients.IsNotNullOrEmpty() ? string.Join(",", clients.Select(x => x.Name))  : "-";
            Logger.Debug("Initializing MigrationEngine on " + masterDB + " for clients: " + currentClients);
            // The master connection logs in with the user and password from the payroll admin
            // MasterDB settings, with integrated security off.
            DbServer settings = new DbServer
            {
                Name = masterDB,
                DBUser = PayrollAdminBIZ.API.Config.MasterDB.Login,
                DBPassword = PayrollAdminBIZ.API.Config.MasterDB.PWD,
                IntegratedSecurity = false
            };

            // Building the channels reads each database's current version, so unreachable
            // databases fail here.
            _engine = new MigrationEngine {MasterDBPipeline = new MasterDBChannel(settings) };
            
            if (clients.IsNotNullOrEmpty())
            {
                // Each client gets its own DbServer built from its server settings. Each
                // ClientChannel reads that client's current version as it is constructed.
                _engine.ClientPipelines = clients.ConvertAll<IMigrationPipeline<double>>(
                    client =>
                        new ClientChannel(client,
                            new DbServer
                            {
                                Name = client.DBServer.Name,
                                DBUser = client.DBServer.DBUser,
                                DBPassword = client.DBServer.DBPassword,
                                IntegratedSecurity = client.DBServer.IntegratedSecurity
                            }));
            }
            
            // Handlers subscribed to NotifyProgress before this call are copied into the engine;
            // later subscribers are not.
            _engine.NotifyProgress += this.NotifyProgress;

            // ToString(2) logs only major and minor, for example 2.5.
            Logger.Debug("Current MasterDB Version:" + _engine.MasterDBPipeline.CurrentVersion.ToString(2));
            foreach (IMigrationPipeline<double> cp in _engine.ClientPipelines)
            {
                Logger.Debug("Current Client " + cp.Client + " Version:" +
                             cp.CurrentVersion.ToString(CultureInfo.InvariantCulture));
            }
            Logger.Debug("MigrationEngine initialized");

            Logger.Debug("Updating schemas");
        }

        /// <summary>
        /// Passes the engine's result and error text through unchanged, logging the outcome either
        /// way.
        /// </summary>
        public bool TryUpdatingSchema (out string errorUpdatingSchema)
        {
            Logger.Debug("Updating schemas");
            bool result;
            // Schema updates run separately from the data tasks assembled in GetMigrationActions.
            result = _engine.UpdateSchemas(out errorUpdatingSchema);
            Logger.Debug(result ? "Updating schemas successful" : "Updating schemas unsuccessful:" + errorUpdatingSchema);
            return result;
        }


        /// <summary>
        /// Builds the actions but does not run them. When invoked, each delegate runs its pipeline
        /// and returns an empty log on success or one error entry on failure.
        /// </summary>
        public List<ILabeledAction> GetMigrationActions ()
        {
            // The handler added in Initialize is removed first, so progress is reported once.
            _engine.NotifyProgress -= this.NotifyProgress;
            _engine.NotifyProgress += this.NotifyProgress;
            
            Logger.Debug("Collecting  Migration actions");
            // The master database action comes first so it runs before any client action.
            var migrationActions = new List<ILabeledAction>
                                   {
                                       new LabeledAction(
                                           String.Format(Resources.Master_Datenbank__0__wird_aktualisiert,
                                                         _engine.MasterDBPipeline.Server.Name),
                                           () =>
                                           {
                                               var log = new List<IErrorLog>();
                                               // The master pipeline gets the handler only when
                                               // this action runs. Client pipelines get theirs
                                               // while the list is being built.
                                               _engine.MasterDBPipeline.NotifyProgress += this.NotifyProgress;
                                               string error;
                                               // On failure the error is returned as a log entry
                                               // rather than thrown, so later actions still get
                                               // their turn.
                                               if (!_engine.MasterDBPipeline.Process( out error))
                                               {
                                                   log.Add(new ErrorLog
                                                           {
                                                               Error =
                                                                   Resources.Master_Datenbank_Migration_ist_fehlgeschlagen__Datenbank_wurde_zurückgesetzt +
                                                                   Environment.NewLine + error,
                                                               Source = Resources.Master_Datenbank
                                                          });
                                                   
                                               }
                                               return log;
                                           })
                                   };
            foreach (IMigrationPipeline<double> client in _engine.ClientPipelines)
            {
                // Captures the loop item for the closure so each action upgrades its own client.
                IMigrationPipeline<double> imigrationPipeline = client;
                // Attached at collection time, once for each call of GetMigrationActions.
                client.NotifyProgress += this.NotifyProgress;

                // TargetVersion is passed as a second format argument; whether it appears depends
                // on the resource text.
                migrationActions.Add(new LabeledAction(
                                         String.Format(Resources.Client_Datenbank__0__wird_aktualisiert,
                                                       client.Client, client.TargetVersion),
                                         () =>
                                         {
                                             var log = new List<IErrorLog>();
                                             string error;
                                             if (!imigrationPipeline.Process(out error))
                                             {
                                                 // The version reported after a failure is read with
                                                 // a null unit of work.
                                                 double currentDatabaseVersion = _versionDao.GetDatabaseVersion(null);
                                                 // The message names the client, its server and the
                                                 // version read above, followed by the pipeline's own
                                                 // error text.
                                                 log.Add(new ErrorLog
                                                         {
                                                             Error =
                                                                 string.Format(
                                                                     Resources.Datenbank_Migration__0___1__ist_fehlgeschlagen__Datenbank_wurde_zurückgesetzt,
                                                                     imigrationPipeline.Client,
                                                                     imigrationPipeline.Server.Name, currentDatabaseVersion) +
                                                                 Environment.NewLine + error,
                                                             Source = Resources.Datenbank
                                                         });
                                             }

                                             // An empty log means this client migrated without
                                             // error.
                                             return log;
                                         }
                                         
                                         ));
            }
            Logger.Debug("Migration actions collected");
            // The list holds one master action plus one per client pipeline, so three clients give
            // four actions.
            return migrationActions;
        }

        /// <summary>
        /// Stops at the first problem found, so Errors holds one message per call.
        /// </summary>
        public bool Check ()
        {
            // A master database newer than any known suite cannot be handled.
            if (_engine.MasterDBPipeline.CurrentVersion > _engine.MasterDBPipeline.TargetVersion)
            {
                // Both versions are rendered as major.minor for the message.
                var msg = String.Format(Resources.MigrationService_Check_Master_DB_Version__0__ist_grösser_als_die_Target_DB_Version__1__,
                    _engine.MasterDBPipeline.CurrentVersion.ToString(2), _engine.MasterDBPipeline.TargetVersion.ToString(2));
                Logger.Fatal(msg);
                Errors.Add(msg);
                return false;
            }
            // Clients below MinSupprtedVersion (6.42) must be brought up in an older release
            // first.
            foreach (IMigrationPipeline<double> client in
                _engine.ClientPipelines.Where(client => client.CurrentVersion < MinSupprtedVersion))
            {
                // This message comes from the payroll admin resources, not this assembly's.
                var msg = String.Format(PayrollAdminBIZ.Properties.Resources.MigrationService_Check_Mandant__0__kann_nicht_migriert_werden__da_die_Version_inkompatibel_ist__Bitte_erst_auf_Version_3_1_0_migrieren, client.Client);
                Logger.Fatal(msg);
                Errors.Add(msg);
                return false;
            }

            // A client newer than the highest suite version is rejected.
            foreach (IMigrationPipeline<double> client in
                _engine.ClientPipelines.Where(client => client.CurrentVersion > client.TargetVersion))
            {
                var msg = String.Format(Resources.MigrationService_Check_Client_DB__0__Version__1__ist_grösser_als_Target_DB_Version__2__,
                    client.Client, client.CurrentVersion.ToString(CultureInfo.InvariantCulture),
                    client.TargetVersion.ToString(CultureInfo.InvariantCulture));
                Logger.Fatal(msg);
                Errors.Add(msg);
                return false;
            }
            // Reached only when the master is not ahead of its target and every client lies
            // between MinSupprtedVersion and its target, both ends included.
            return true;
        }

        public void ExpectedClientVersion (IClient client, out Double current, out Double expected)
        {
            // Catalog names match case-insensitively here; with no match both outputs are 0.0.
            var migrationItem = _engine.ClientPipelines.FirstOrDefault(x => x.Client.Equals(client.Catalog, StringComparison.InvariantCultureIgnoreCase));
            // For a client, TargetVersion is the highest client suite version found by
            // ClientChannel.
            expected = migrationItem?.TargetVersion ?? 0.0;
            current = migrationItem?.CurrentVersion ?? 0.0;
        }

        /// <summary>
        /// Unlike Check, this returns nothing and ignores clients below MinSupprtedVersion; its
        /// only effect is the messages added to Errors.
        /// </summary>
        public void HandleError ()
        {
            // Unlike Check, this collects every too-new database instead of stopping at the first.
            if (_engine.MasterDBPipeline.CurrentVersion > _engine.MasterDBPipeline.TargetVersion)
            {
                // Format argument 1 is a line break placed between the current and target
                // versions.
                Errors.Add(String.Format(Resources.Master_Datenbank_Version__0__1__ist_inkompatibel__Version__2___,
                                         _engine.MasterDBPipeline.CurrentVersion.ToString(2), Environment.NewLine,
                                         _engine.MasterDBPipeline.TargetVersion.ToString(2)));
            }
            foreach (IMigrationPipeline<double> client in
                _engine.ClientPipelines.Where(client => client.CurrentVersion > client.TargetVersion))
            {
                Errors.Add(String.Format(Resources.Client_Datenbank__0__Version__1__2__ist_inkompatibel___Version__3___,
                                         client.Client, client.CurrentVersion.ToString(CultureInfo.InvariantCulture),
                                         Environment.NewLine,
                                         client.TargetVersion.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Returns true when the client meets the minimum, despite the name; an unknown client
        /// returns false. Catalog match here is case-sensitive.
        /// </summary>
        public bool DoesNotMeetMinDBVersionRequiremets (Client clientToCheck, out string error)
        {
            var migrationItem = _engine.ClientPipelines.FirstOrDefault(x => x.Client == clientToCheck.Catalog );
            // An unknown catalog and a version that is too old produce the same message, keyed by
            // the catalog name.
            if (migrationItem == null || migrationItem.CurrentVersion < MinSupprtedVersion)
            {
                error = string.Format(PayrollAdminBIZ.Properties.Resources.MigrationService_Check_Mandant__0__kann_nicht_migriert_werden__da_die_Version_inkompatibel_ist__Bitte_erst_auf_Version_3_1_0_migrieren, clientToCheck.Catalog);
                return false;
            }

            // The out parameter must be assigned on the passing path as well, so it is set to
            // null.
            error = null;
            return true;
        }

        #endregion
        
    }
}
