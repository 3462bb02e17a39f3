/*
 * Migrates one database, identified by client catalog and server, by running the suites that
 * IsCompatible accepts for CurrentVersion. Process runs each suite's tasks in its own unit of work
 * and commits them together with the version records that subclasses write through UpDateVersion
 * and UpDateAppDBVersion. UpdateSchema collects the schema tasks of the same suites and runs them
 * in one shared unit of work. Subclasses supply the version type's comparison, rendering and
 * persistence.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Commons;
using Commons.API.Model;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MigrationService.API;
using NLog;

namespace MigrationService.Impl
{
    public abstract class MigrationPipeline<T> : IMigrationPipeline<T>
    {
        protected static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();
        public T CurrentVersion { get; set; }

        public T TargetVersion { get; set; }
        /// <summary>
        /// Only the setter is public, so derived pipelines read it. It must be assigned before
        /// ExecutableTaskSuites is evaluated.
        /// </summary>
        public List<IMigrationTaskSuite<T>> Suites { protected get; set; }
        public string Client { get; }
        public IDbServer Server { get; }
        public event EventHandler<ProgressEventArgs> NotifyProgress;
        /// <summary>
        /// Used by ToString, so it is called whenever the pipeline is logged through interpolation.
        /// </summary>
        public abstract string RenderVersion(T version);
        public abstract bool IsCompatible(T version, T currentversion);
        public abstract void UpDateVersion(UnitOfWork uow, T version);
        public abstract void UpDateAppDBVersion(UnitOfWork uow, IMigrationTaskSuite<T> suite);

        /// <summary>
        /// This is recomputed on every read and keeps the order of Suites. Process, UpdateSchema
        /// and the engine's task count each filter against CurrentVersion as it stands at that
        /// moment.
        /// </summary>
        public virtual List<IMigrationTaskSuite<T>> ExecutableTaskSuites => Suites.Where(x => IsCompatible(x.Version, CurrentVersion)).ToList();

        protected MigrationPipeline(IDbServer server, string client)
        {
            Logger.Debug("Setting up migration channel " + client + "@" + server.Name);
            Server = server;
            Client = client;
            Logger.Debug($"Channel {this}  built");
        }

        /// <summary>
        /// A new builder is made on each read from the current Server fields, so changes to the
        /// server object take effect on the next unit of work.
        /// </summary>
        public string ConnectionString => new SqlConnectionStringBuilder
        {
            DataSource = Server.Name,
            InitialCatalog = Client,
            Password = Server.DBPassword,
            UserID = Server.DBUser,
            IntegratedSecurity = Server.IntegratedSecurity,
        }
                                          .ConnectionString;

         public bool Process(out string error)
        {
            Logger.Debug($"Start processing channel migration  {this} ");

            Logger.Debug("Opening Connection to  " + Client + "@" + Server.Name);
            if (!ProcessMigration(out var result))
            {
                error = result;
                return false;
            }

            Logger.Debug("Migration successful");
            error = null;
            return true;
        }

        public bool UpdateSchema(out string error)
        {
            return MigrateSchema(out error);
        }

        /// <summary>
        /// Each suite gets its own unit of work, committed only after its tasks and both version
        /// updates succeed. Suites committed earlier stay committed when a later one fails.
        /// </summary>
        private bool ProcessMigration(out string error)
        {
            error = string.Empty;
            foreach (var migrationTask in ExecutableTaskSuites)
            {
                using (var uow = NewUow())
                {
                    try
                    {
                        Logger.Debug($"Start processing migration suite {migrationTask} ");
                        // The handler is attached before Execute so task progress is forwarded to
                        // pipeline listeners. It is detached again whether or not an exception is thrown.
                        migrationTask.NotifyProgress += NotifyProgress;
                        migrationTask.Execute(uow);
                        Logger.Debug($"Updating DB-Version {migrationTask.Version}");
                        // The version records are written in the same unit of work as the suite's
                        // changes, so they commit or roll back together with them.
                        UpDateVersion(uow, migrationTask.Version);
                        UpDateAppDBVersion(uow, migrationTask);
                        uow.CommitTransaction();
                        Logger.Debug($"migration suite {migrationTask} {migrationTask.Version} processed");
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Error executing Migration: " + e.Message + e.InnerException?.Message + " ");
                        // For example, a message "Timeout" with no inner exception appends
                        // "Timeout:" to the error text.
                        error += e.Message + ":" + e.InnerException?.Message;
                        try
                        {
                            Logger.Debug("Rolling back");
                            uow.RollbackTransaction();
                            Logger.Debug("Rolling back finished");
                        }
                        catch (Exception exception)
                        {
                            Logger.Error("Error rolling back: " + exception.Message + exception.InnerException?.Message + " ");
                            error += exception.Message + exception.InnerException?.Message;
                        }

                        // Returning here skips every remaining suite. The finally block still
                        // detaches the handler, and the using block disposes the unit of work.
                        return false;
                    }
                    finally
                    {
                        migrationTask.NotifyProgress -= NotifyProgress;
                    }
                }
            }

            return true;
        }

        private bool MigrateSchema(out string error)
        {
            error = string.Empty;
            // The schema tasks of all executable suites are flattened in suite order and then in
            // task order within each suite.
            var schemaTasks = ExecutableTaskSuites.SelectMany(x => x.SchemaTasks).ToList();
            // When no executable suite contributes schema tasks, this is reported as success
            // without opening a connection.
            if (schemaTasks.IsNullOrEmpty())
            {
                Logger.Debug("No schema upgrade found for " + ToString() + " ");
                return true;
            }
            using (var uow = NewUow())
            {
                try
                {
                    Logger.Debug("Start processing Schema-Migration ");
                    UpdateSchema(uow, schemaTasks);
                    Logger.Debug("Schema-Migration successfully processed");
                }
                catch (Exception e)
                {
                    Logger.Error("Error executing Schema-Migration: " + e.Message + e.InnerException?.Message + " ");
                    error += e.Message + ":" + e.InnerException?.Message;
                    try
                    {
                        Logger.Debug("Rolling back");
                        uow.RollbackTransaction();
                        Logger.Debug("Rolling back finished");
                    }
                    catch (Exception exception)
                    {
                        Logger.Error("Error rolling back: " + exception.Message + exception.InnerException?.Message + " ");
                        // Unlike ProcessMigration, the rollback error is placed on a new line
                        // after the first error.
                        error += Environment.NewLine + exception.Message + exception.InnerException?.Message;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tasks run one after another on the shared unit of work. The first exception ends the
        /// loop and propagates to MigrateSchema.
        /// </summary>
        private void UpdateSchema(UnitOfWork uow, IEnumerable<IMigrationTask> schemaTasks)
        {
            foreach (var task in schemaTasks)
            {
                Logger.Debug("Start executing Schema-Migration " + task.Text);
                task.Execute(uow);
                Logger.Debug("Schema-Migration " + task.Text + " executed");
            }
        }

        /// <summary>
        /// Each call opens a separate SqlConnection and data layer. SchemaAlreadyExists tells XPO
        /// to use the existing tables rather than create them.
        /// </summary>
        protected UnitOfWork NewUow()
        {
            Logger.Debug("Creating new UoW to  " + Client + "@" + Server.Name);
            var dataLayer = XpoDefault.GetDataLayer(new MSSqlConnectionProvider(new SqlConnection(ConnectionString), AutoCreateOption.SchemaAlreadyExists).Connection, AutoCreateOption.SchemaAlreadyExists);
            var uow = new UnitOfWork(dataLayer, dataLayer);
            Logger.Debug($"UoW {uow} created to  {Client}@{Server.Name}");
            return uow;
        }

        public override string ToString()
        {
            return "MigrationChannel[Client:" + Client + ", Server: " + Server.Name + ", Version: " + RenderVersion(CurrentVersion) + "]";
        }
    }
}
