/*
 * Template for all tasks. Execute first raises NotifyProgress with the task's Text and then calls
 * the subclass's Task with the unit of work. Because the constructor is internal, only code with
 * access to internal members can derive from it.
 */
using System;
using Commons;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;

namespace MigrationService.Impl
{
    public abstract class MigrationTaskBase : IMigrationTask
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        internal MigrationTaskBase(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public event EventHandler<ProgressEventArgs> NotifyProgress;

        public void Execute(UnitOfWork uow)
        {
            NotifyProgress?.Invoke(this, new ProgressEventArgs(Text));
            Task(uow);
        }

        protected abstract void Task(UnitOfWork uow);
    }
}
