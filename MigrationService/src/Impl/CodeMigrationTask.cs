/*
 * Wraps a delegate so migration code can be written inline as a task. Task invokes the stored
 * action with the unit of work. A null action is skipped and only the two debug lines are written,
 * because interpolating a null delegate produces empty text.
 */
using System;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;

namespace MigrationService.Impl
{
    public class CodeMigrationTask : MigrationTaskBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Action<UnitOfWork> _action;

        public CodeMigrationTask(Action<UnitOfWork> action, string text)
            : base(text)
        {
            _action = action;
        }

        protected override void Task(UnitOfWork uow)
        {
            Logger.Debug($"Start executing SQL-Migration action  {_action}");
            _action?.Invoke(uow);
            Logger.Debug($"SQL-Migration action executed {_action}");
        }
    }
}
