/*
 * Coordinates one master DB pipeline, versioned by System.Version, and any number of client
 * pipelines, versioned by double. Start first announces the total task count through NotifyMax,
 * then migrates the master and then each client in list order, stopping at the first failure.
 * UpdateSchemas runs schema tasks for the master first and then for every client. The engine's
 * progress handlers are attached to the pipelines during migration and detached again in Dispose.
 */
using System;
using Commons;
using System.Collections.Generic;
using System.Linq;
using Commons.API.Model;
using MigrationService.API;
using NLog;

namespace MigrationService
{
    public class MigrationEngine : IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public List<IMigrationPipeline<double>> ClientPipelines { get; set; } = new List<IMigrationPipeline<double>>();

        public IMigrationPipeline<Version> MasterDBPipeline { get; set; }
        public event EventHandler<ProgressEventArgs> NotifyProgress;
        public event EventHandler<MaxEventArgs> NotifyMax;
        /// <summary>
        /// Counts only the ordinary Tasks of the executable suites, not SchemaTasks. For example, a
        /// master with suites of 3 and 1 tasks and two clients with one 2-task suite each gives 4 +
        /// 4 = 8. Every read re-evaluates ExecutableTaskSuites.
        /// </summary>
        private int TaskNr
        {
            get
            {
                int r = 0;

                if (MasterDBPipeline != null)
                {
                    if (MasterDBPipeline.ExecutableTaskSuites.Any())
                    {
                        r += MasterDBPipeline.ExecutableTaskSuites.Sum(x => x.Tasks.Count);
                    }
                }

                if (ClientPipelines.Any())
                {
                    r+= ClientPipelines.Sum(x => x.ExecutableTaskSuites.Sum(y => y.Tasks.Count));
                }

                return r;
            }
        }

        /// <summary>
        /// Clients are migrated in list order. The first failure ends the loop, and clients already
        /// processed keep their committed changes.
        /// </summary>
        private bool UpgradeClients()
        {
            Logger.Debug("Starting Clients-DB migration");
            foreach (var channel in ClientPipelines)
            {
                Logger.Debug($"Executing Client-DB migration for Client: {channel}");
                // Subscribes the engine's handler delegate as it is at this moment; handlers added
                // to the engine later are not forwarded to this pipeline.
                channel.NotifyProgress += NotifyProgress;
                if (!channel.Process(out var error))
                {
                    Logger.Error($"Client-DB {channel} migration aborted:{error}");
                    return false;
                }
                Logger.Debug($"Client-DB {channel} migration finished");
            }
            Logger.Debug("Clients-DB migration finished");
            return true;
        }

        private bool UpgradeMasterDB()
        {
            Logger.Debug("Starting Master-DB migration");
            // Unlike TaskNr, this path dereferences MasterDBPipeline without a null check, so it
            // must be set before Start.
            MasterDBPipeline.NotifyProgress += NotifyProgress;
            var r = MasterDBPipeline.Process(out var error);
            if (!r)
            {
                Logger.Error("Master-DB migration aborted:" + error);
                return false;
            }

            Logger.Debug("Master-DB migration finished");
            return r;
        }

        /// <summary>
        /// NotifyMax is raised before any work begins. Client migration runs only after the master
        /// has succeeded.
        /// </summary>
        public bool Start()
        {
            Logger.Info("Starting DB-migration");
            NotifyMax?.Invoke(this, new MaxEventArgs(TaskNr));
            if (!UpgradeMasterDB())
            {
                return false;
            }

            if (!UpgradeClients())
            {
                return false;
            }

            Logger.Info("DB-migration finished");

            return true;
        }

        public bool UpdateSchemas(out string error)
        {
            error = string.Empty;
            // A master failure returns at once, and no client schemas are attempted.
            if (!MasterDBPipeline.UpdateSchema(out error))
            {
                return false;
            }

            bool successful = true;
            string lastClientError = string.Empty;
            // Every client is attempted even after one fails. Only the error of the last failing
            // client is kept.
            ClientPipelines.ForEach(x =>
            {
                if (!x.UpdateSchema(out var clientError))
                {
                    successful = false;
                    lastClientError = clientError;
                }
            });
            if (!successful)
            {
                error = lastClientError;
            }

            return successful;
        }

        /// <summary>
        /// Detaching works by removing a delegate equal to the one added, so it matches only if the
        /// engine's handlers are unchanged since subscription.
        /// </summary>
        public void Dispose()
        {
            if (MasterDBPipeline != null)
            {
                MasterDBPipeline.NotifyProgress -= NotifyProgress;
            }

            foreach (var client in ClientPipelines.Where(client => client != null))
            {
                client.NotifyProgress -= NotifyProgress;
            }
        }
    }
}
