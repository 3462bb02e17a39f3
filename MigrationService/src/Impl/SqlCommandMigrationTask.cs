/*
 * Runs one parameterized SQL command as a migration task. Each SqlCommandArgument is turned into a
 * parameter on a command created from the unit of work's data layer connection. A null argument
 * value is sent as DBNull.Value. A missing script raises an error that names the task.
 */
using System.Collections.Generic;
using System.Data;
using DevExpress.Xpo;
using NLog;

namespace MigrationService.Impl
{
    /// <summary>
    /// Name, type and value of one command parameter; they are read-only after construction.
    /// </summary>
    public class SqlCommandArgument
    {
        public string Name { get; private set; }
        public DbType DbType { get; private set; }
        public object Value { get; private set; }

        public SqlCommandArgument(string name, DbType dbType, object value)
        {
            Name = name;
            DbType = dbType;
            Value = value;
        }
    }

    public class SqlCommandMigrationTask : MigrationTaskBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly string _sql;
        private readonly string _text;
        /// <summary>
        /// The two-argument constructor starts with an empty list. The three-argument constructor
        /// stores the list passed in, not a copy.
        /// </summary>
        private readonly List<SqlCommandArgument> _arguments;

        public SqlCommandMigrationTask(string sql, string text)
            : base(text)
        {
            _sql = sql;
            _text = text;
            _arguments = new List<SqlCommandArgument>();
        }

        public SqlCommandMigrationTask(string sql, string text, List<SqlCommandArgument> args)
            : base(text)
        {
            _sql = sql;
            _text = text;
            _arguments = args;
        }

        protected override void Task(UnitOfWork uow)
        {
            Logger.Debug("Start " + _text);
            // As in SqlMigrationTask, a script that is not in the resources arrives as null.
            if (_sql == null)
                throw new System.InvalidOperationException("SQL script missing: " + _text);
            // The command is created on the data layer's own connection, so it uses the same
            // database as the unit of work's other statements.
            using (var cmd = uow.DataLayer.Connection.CreateCommand())
            {
                cmd.CommandText = _sql;
                foreach (var arg in _arguments)
                {
                    var dataParameter = cmd.CreateParameter();
                    dataParameter.ParameterName = arg.Name;
                    cmd.Parameters.Add(dataParameter);

                    dataParameter.ParameterName = arg.Name;
                    dataParameter.DbType = arg.DbType;
                    // Both branches map a null value to DBNull.Value and otherwise pass the value
                    // through unchanged.
                    if (dataParameter.DbType == DbType.Binary)
                    {
                        PrepareBinaryDataParameterValue(ref dataParameter, arg.Value);
                    }
                    else
                    {
                        PrepareDataParameterValue(ref dataParameter, arg.Value);
                    }
                }

                // The affected row count is discarded, and any database error propagates to the
                // pipeline's rollback handling.
                cmd.ExecuteNonQuery();
            }
            Logger.Debug(_text + " executed");
        }

        /// <summary>
        /// ADO.NET expects DBNull.Value, not null, when a SQL NULL is to be sent.
        /// </summary>
        private void PrepareDataParameterValue(ref IDbDataParameter parameter, object value)
        {
            parameter.Value = value == null ? System.DBNull.Value : value;
        }

        private void PrepareBinaryDataParameterValue(ref IDbDataParameter parameter, object value)
        {
            if (value == null)
            {
                parameter.Value = System.DBNull.Value;
                return;
            }

            parameter.Value = value;
        }
    }
}
