/*
 * One version step. Execute runs Tasks in list order on a shared unit of work and forwards each
 * task's progress to the suite's listeners. SchemaTasks are only held here, for the pipeline to
 * run. The renderer formats Version for log text.
 */
using System;
using Commons;
using System.Collections.Generic;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;

namespace MigrationService.Impl
{
    public class MigrationTaskSuite<T> : IMigrationTaskSuite<T>
    {
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public List<IMigrationTask> Tasks { get; set; } = new List<IMigrationTask>();
        public List<IMigrationTask> SchemaTasks { get; set; } = new List<IMigrationTask>();
        /// <summary>
        /// Supplied by the pipeline so a generic T can be shown in logs without a constraint on T.
        /// </summary>
        private readonly Func<T, string> _versionRenderer;

        public MigrationTaskSuite(Func<T, string> renderer)
        {
            _versionRenderer = renderer;
        }

        public Version MasterDBVersion { get; set; }
        public Version AssemblyVersion { get; set; }
        public T Version { get; set; }
        public event EventHandler<ProgressEventArgs> NotifyProgress;

        public void Execute(UnitOfWork uow)
        {
            Logger.Info("Executing Suite " + _versionRenderer(Version));
            foreach (var task in Tasks)
            {
                Logger.Debug($"Executing Task: {task}");
                // Subscribes the suite's handler delegate as it is at this moment; a null delegate
                // makes this a no-op.
                task.NotifyProgress += NotifyProgress;
                task.Execute(uow);
                task.NotifyProgress -= NotifyProgress;
                Logger.Debug($"Task: {task} executed");
            }
        }
        public override string ToString()
        {
            return "MigrationTaskSuite[Version:" + _versionRenderer(Version) + "]";
        }
    }
}
