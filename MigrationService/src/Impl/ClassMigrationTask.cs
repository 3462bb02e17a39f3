/*
 * Wraps an ISqlExecutable so it can run as a migration task. When the base Execute calls Task, the
 * wrapped object's Execute receives the same unit of work, between two debug log lines that name
 * its runtime type.
 */
using DevExpress.Xpo;
using MigrationService.API;
using NLog;

namespace MigrationService.Impl
{
    public class ClassMigrationTask : MigrationTaskBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly ISqlExecutable _clazz;

        public ClassMigrationTask(ISqlExecutable clazz, string text)
            : base(text)
        {
            _clazz = clazz;
        }

        protected override void Task(UnitOfWork uow)
        {
            Logger.Debug($"Start executing SQL-Migration class {_clazz.GetType()}");
            _clazz?.Execute(uow);
            Logger.Debug($"SQL-Migration task class {_clazz.GetType()}");
        }
    }
}
