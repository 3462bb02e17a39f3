using System;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;

namespace MigrationService.Impl
{
    /// <summary>
    /// Runs a plain SQL string through the unit of work without parameters.
    /// </summary>
    public class SqlMigrationTask : MigrationTaskBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly string _sql;
        private readonly string _text;

        public SqlMigrationTask(string sql, string text)
            : base(text)
        {
            _sql = sql;
            _text = text;
        }

        protected override void Task(UnitOfWork uow)
        {
            Logger.Debug("Start " + _text);
            // A script that is not in the resources arrives as null: the error names the task it belongs to.
            if (_sql == null)
                throw new InvalidOperationException("SQL script missing: " + _text);
            uow.ExecuteNonQuery(_sql);
            Logger.Debug(_text + " executed");
        }
    }
}
