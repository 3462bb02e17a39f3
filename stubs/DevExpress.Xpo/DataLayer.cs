// Stand-in for XPO's data store side (DevExpress.Xpo.DB, IDataLayer, XpoDefault): the SQL Server connection string
// the code builds is read and a MariaDB connection is opened with MySqlConnector in its place. Raw SQL goes to
// the server as written; table rows are read and written with parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MySqlConnector;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public enum SortingDirection { Ascending, Descending }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>Values bound in order as @p0, @p1, … of a raw query.</summary>
    public class QueryParameterCollection : List<DevExpress.Data.Filtering.OperandValue>
    {
        public QueryParameterCollection(params DevExpress.Data.Filtering.OperandValue[] parameters) : base(parameters) { }
    }

    public class SelectStatementResultRow
    {
        public SelectStatementResultRow(object[] values) { Values = values; }
        public object[] Values { get; }
    }

    public class SelectStatementResult
    {
        public SelectStatementResult(params SelectStatementResultRow[] rows) { Rows = rows; }
        public SelectStatementResultRow[] Rows { get; }
    }

    public class SelectedData
    {
        public SelectedData(params SelectStatementResult[] resultSet) { ResultSet = resultSet; }
        public SelectStatementResult[] ResultSet { get; }
    }

    /// <summary>Takes the SQL Server connection the code builds and connects to MariaDB with its settings.</summary>
    public class MSSqlConnectionProvider : IDataStore
    {
        /// <summary>
        /// The connection passed in is not opened or used unless it is already a MySqlConnection;
        /// only its connection string is read. XPO's provider runs its SQL on that connection.
        /// </summary>
        public MSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            AutoCreateOption = autoCreateOption;
            ConnectionString = connection.ConnectionString;
            Connection = connection as MySqlConnection ?? new MySqlConnection(ToMariaDb(connection.ConnectionString));
        }

        public AutoCreateOption AutoCreateOption { get; }

        /// <summary>The SQL Server connection string as the code gave it.</summary>
        public string ConnectionString { get; }

        public IDbConnection Connection { get; }

        /// <summary>Data Source host[,port][\instance], Initial Catalog, User ID and Password, as MySqlConnector settings.</summary>
        internal static string ToMariaDb(string sqlServerConnectionString)
        {
            var sql = new SqlConnectionStringBuilder(sqlServerConnectionString);
            var host = sql.DataSource ?? "";
            if (host.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase)) host = host.Substring(4);
            // A named instance is dropped and no integrated-security setting is carried over. So
            // "tcp:srv\INST" connects to srv on port 3306 with the given user and password, where
            // SQL Server would resolve the instance.
            var instance = host.IndexOf('\\');
            if (instance >= 0) host = host.Substring(0, instance);
            uint port = 3306;
            var comma = host.IndexOf(',');
            if (comma >= 0)
            {
                port = uint.Parse(host.Substring(comma + 1).Trim());
                host = host.Substring(0, comma);
            }
            if (host == "" || host == "." || host.Equals("(local)", StringComparison.OrdinalIgnoreCase)) host = "127.0.0.1";
            return new MySqlConnectionStringBuilder
            {
                Server = host, Port = port, Database = sql.InitialCatalog, UserID = sql.UserID, Password = sql.Password,
                IgnoreCommandTransaction = true, AllowUserVariables = true, ConvertZeroDateTime = true, PersistSecurityInfo = true
            }.ConnectionString;
        }
    }
}

namespace DevExpress.Xpo
{
    public interface IDataLayer : IDisposable
    {
        /// <summary>The layer's open connection; a session's transaction runs on it when no other holds it.</summary>
        IDbConnection Connection { get; }
        XPDictionary Dictionary { get; }
    }

    /// <summary>A data layer: the MariaDB settings, the connection the code may use itself, and the table creation.</summary>
    public class SimpleDataLayer : IDataLayer
    {
        readonly HashSet<Type> _checked = new HashSet<Type>();

        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            Dictionary = dictionary ?? new ReflectionDictionary();
            ConnectionProvider = provider;
            // Any IDataStore other than MSSqlConnectionProvider throws InvalidCastException here,
            // whereas XPO's SimpleDataLayer accepts any provider.
            var ms = (MSSqlConnectionProvider)provider;
            _connection = (MySqlConnection)ms.Connection;
            AutoCreateOption = provider.AutoCreateOption;
            ConnectionString = _connection.ConnectionString;
            if (AutoCreateOption == AutoCreateOption.DatabaseAndSchema) CreateDatabase();
            if (_connection.State != ConnectionState.Open) _connection.Open();
            if (Dictionary is ReflectionDictionary reflection && CreatesSchema)
                foreach (var classInfo in reflection.Classes) EnsureTable(classInfo);
        }

        public SimpleDataLayer(IDataStore provider) : this(null, provider) { }

        public IDataStore ConnectionProvider { get; }
        readonly MySqlConnection _connection;

        public IDbConnection Connection => _connection;

        public XPDictionary Dictionary { get; }
        internal AutoCreateOption AutoCreateOption { get; }
        internal string ConnectionString { get; }
        bool CreatesSchema => AutoCreateOption == AutoCreateOption.DatabaseAndSchema || AutoCreateOption == AutoCreateOption.SchemaOnly;

        /// <summary>The session whose transaction runs on <see cref="Connection"/>, so that commands the code runs on that connection join it.</summary>
        internal object TransactionOwner { get; set; }

        /// <summary>The layer's own connection, opened again if the code closed it.</summary>
        internal MySqlConnection SharedConnection
        {
            get
            {
                if (_connection.State != ConnectionState.Open) _connection.Open();
                return _connection;
            }
        }

        internal MySqlConnection OpenConnection()
        {
            var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        void CreateDatabase()
        {
            var builder = new MySqlConnectionStringBuilder(ConnectionString);
            var database = builder.Database;
            if (string.IsNullOrEmpty(database)) return;
            builder.Database = "";
            using (var connection = new MySqlConnection(builder.ConnectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE DATABASE IF NOT EXISTS `" + database.Replace("`", "``") + "` CHARACTER SET utf8mb4";
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Creates the class's table from its mapping when the layer may create the schema.</summary>
        internal void EnsureTable(XPClassInfo classInfo)
        {
            if (!CreatesSchema) return;
            lock (_checked)
                if (!_checked.Add(classInfo.ClassType)) return;
            var columns = classInfo.Columns.Select(c => Quote(c.Name) + " " + ColumnType(c)).ToList();
            var key = classInfo.KeyColumns.Select(c => Quote(c.Name)).ToList();
            if (key.Count > 0) columns.Add("PRIMARY KEY (" + string.Join(", ", key) + ")");
            using (var connection = OpenConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "CREATE TABLE IF NOT EXISTS " + Quote(classInfo.TableName) + " (" + string.Join(", ", columns) + ") CHARACTER SET utf8mb4";
                command.ExecuteNonQuery();
            }
        }

        internal static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

        static string ColumnType(XPColumn column)
        {
            var leaf = column.Leaf;
            var type = Nullable.GetUnderlyingType(column.StorageType) ?? column.StorageType;
            var isKey = column.Member.IsKey;
            var dbType = (leaf.DbType ?? "").Trim().ToLowerInvariant();
            string sql;
            if (type.IsEnum) sql = "INT";
            else if (type == typeof(int)) sql = "INT";
            else if (type == typeof(long)) sql = "BIGINT";
            else if (type == typeof(short)) sql = "SMALLINT";
            else if (type == typeof(byte)) sql = "TINYINT UNSIGNED";
            else if (type == typeof(bool)) sql = "TINYINT(1)";
            else if (type == typeof(decimal)) sql = "DECIMAL(28,8)";
            else if (type == typeof(double)) sql = "DOUBLE";
            else if (type == typeof(float)) sql = "FLOAT";
            else if (type == typeof(DateTime)) sql = "DATETIME(3)";
            else if (type == typeof(TimeSpan)) sql = "TIME(3)";
            else if (type == typeof(Guid)) sql = "CHAR(36)";
            else if (type == typeof(char)) sql = "NCHAR(1)";
            else if (type == typeof(byte[])) sql = "LONGBLOB";
            else if (leaf.Size <= 0 || leaf.Size > 4000 || dbType.Contains("max") || dbType.Contains("text"))
                sql = "LONGTEXT";
            else if (System.Text.RegularExpressions.Regex.IsMatch(dbType, @"^n?(var)?char\(\d+\)$")) sql = dbType.ToUpperInvariant();
            else sql = "NVARCHAR(" + leaf.Size + ")";
            if (isKey && column.Member.IsAutoGenerate && (type == typeof(int) || type == typeof(long))) return sql + " NOT NULL AUTO_INCREMENT";
            return sql + (isKey ? " NOT NULL" : " NULL");
        }

        public void Dispose() => _connection.Dispose();
    }

    /// <summary>
    /// This stub adds nothing to SimpleDataLayer: there is no locking of its own, and threads share
    /// the base layer's connection. XPO's ThreadSafeDataLayer is built for concurrent use.
    /// </summary>
    public class ThreadSafeDataLayer : SimpleDataLayer
    {
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider) { }
    }

    public static class XpoDefault
    {
        static Session _session;

        public static IDataLayer DataLayer { get; set; }

        public static Session Session
        {
            get => _session ?? (_session = new Session());
            set => _session = value;
        }

        public static IDataLayer GetDataLayer(IDbConnection connection, AutoCreateOption autoCreateOption) =>
            new SimpleDataLayer(new MSSqlConnectionProvider(connection, autoCreateOption));

        /// <summary>
        /// The string is always read as a SQL Server connection string. XPO's GetDataLayer instead
        /// picks a provider from an XpoProvider key in the string.
        /// </summary>
        public static IDataLayer GetDataLayer(string connectionString, AutoCreateOption autoCreateOption) =>
            GetDataLayer(new SqlConnection(connectionString), autoCreateOption);
    }
}
