/*
 * Copies a full SQL Server database backup to a local directory using only a SQL connection. The
 * server writes a copy-only backup into its default data path. That file is loaded into a uniquely
 * named global temporary table with OPENROWSET BULK, read back as a byte array and written
 * locally. The table and the server-side file are then removed. Each step needs the previous one's
 * output, so all run in order on one open connection.
 */
using Commons.API.Model;
using NLog;
using PayrollAdminBIZ.API.Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace PayrollAdminBIZ.BIZ
{
    internal class SqlLocalBackup
    {

        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// If any statement throws, the remaining steps are skipped, including the table drop and
        /// the server file deletion. The exception then propagates after the connection is
        /// disposed.
        /// </summary>
        public void DoLocalBackup(IDbServer server, IClient client, string localDir, string fileName)
        {
            Logger.Debug($"Starting backup of {client} on {server}");
            var builder = Create(server);
            var serverPath = string.Empty;
            using (var conn = new SqlConnection(builder.ConnectionString))
            {
                Logger.Debug($"opening connection to {server}");
                conn.Open();
                // An underscore and a 32-digit GUID in N format are appended to the free name, so
                // two runs that probe the same prefix still get different tables.
                var tableName = FindUniqueTemporaryTableName(conn) + "_" + Guid.NewGuid().ToString("N");
                Logger.Debug("TMP Table name: " + tableName);
                var sqlCmd1 = conn.CreateCommand();
                sqlCmd1.CommandText = "select  CONVERT( sysname, SERVERPROPERTY('InstanceDefaultDataPath'))";
                var dr = sqlCmd1.ExecuteReader();
                // Keeps the last row's value. A NULL property converts to an empty string, leaving
                // the path as just a leading backslash plus the file name.
                while (dr.Read())
                {
                    serverPath = dr[0].ToString();
                    Logger.Debug("Server path: " + serverPath);
                }
                dr.Close();
                Logger.Debug("Performing backup of " + client.Catalog);
                // The catalog is bracket-quoted as an identifier and the path parts are escaped
                // inside N'' literals. COPY_ONLY keeps this backup out of the regular backup
                // sequence, and FORMAT with INIT overwrites any existing file of that name.
                sqlCmd1.CommandText = "BACKUP DATABASE " + QuoteName(client.Catalog) + " TO DISK = N'" + EscapeLiteral(serverPath) + @"\" + EscapeLiteral(fileName) + @"' WITH FORMAT, COPY_ONLY, INIT, NAME = N'" + EscapeLiteral(client.Catalog) + @" - Full Database Backup', SKIP ";
                sqlCmd1.ExecuteNonQuery();
                Logger.Debug("Dropping table " + tableName);
                sqlCmd1.CommandText = "IF OBJECT_ID('tempdb..##" + tableName + "') IS NOT NULL DROP TABLE ##" + tableName;
                sqlCmd1.ExecuteNonQuery();
                Logger.Debug("Creating table  " + tableName);
                sqlCmd1.CommandText = "CREATE TABLE ##" + tableName + " (bck VARBINARY(MAX))";
                sqlCmd1.ExecuteNonQuery();
                Logger.Debug("Inserting backup into table  " + tableName);
                // SINGLE_BLOB returns the whole file as one varbinary(max) value in a single row,
                // which is why row 0, column bck is read below.
                sqlCmd1.CommandText = "INSERT INTO ##" + tableName + " SELECT bck.* FROM OPENROWSET(BULK '" + EscapeLiteral(serverPath) + @"\" + EscapeLiteral(fileName) + @"',SINGLE_BLOB) bck";
                sqlCmd1.ExecuteNonQuery();
                Logger.Debug("Getting backup as stream");
                var da = new SqlDataAdapter("SELECT bck FROM ##" + tableName, conn);
                var ds = new DataSet();
                da.Fill(ds);
                var bytes = (byte[])ds.Tables[0].Rows[0]["bck"];
                // GetUpperBound(0) + 1 equals the array length, so the whole backup is written.
                var size = bytes.GetUpperBound(0) + 1;
                Logger.Debug($@"Opening FileStream: {localDir}\{fileName}");
                using (var fs = new FileStream(localDir + @"\" + fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(bytes, 0, size);
                    fs.Close();
                }
                Logger.Debug($@"File written to: {localDir}\{fileName}, size {size}");
                Logger.Debug("Dropping table " + tableName);
                sqlCmd1.CommandText = "DROP TABLE ##" + tableName;
                sqlCmd1.ExecuteNonQuery();
                sqlCmd1.CommandText = "EXECUTE master.dbo.xp_delete_file 0,'" + EscapeLiteral(serverPath) + @"\" + EscapeLiteral(fileName) + @"'";
                sqlCmd1.ExecuteNonQuery();
                Logger.Debug($"Backup of {client} on {server} successful");
            }
        }

        /// <summary>
        /// Names the file from the catalog, the local date as yyyyMMdd and the millisecond part
        /// 0–999. For example, catalog Demo at millisecond 37 gives Demo_, eight date digits, then
        /// _37.bak. Same-day runs with the same millisecond get the same name.
        /// </summary>
        public void DoLocalBackup(IDbServer server, IClient client, string localDir)
        {
            var now = DateTime.Now;
            var fileName = $"{client.Catalog}_{now:yyyyMMdd}_{now.Millisecond}.bak";
            DoLocalBackup(server, client, localDir, fileName);
        }

        /// <summary>
        /// With no user or password set, empty strings are used instead of null.
        /// </summary>
        private SqlConnectionStringBuilder Create(IDbServer server)
        {
            return new SqlConnectionStringBuilder
            {
                DataSource = server.Name,
                IntegratedSecurity = server.IntegratedSecurity,
                UserID = server.DBUser ?? string.Empty,
                Password = server.DBPassword ?? string.Empty
            };
        }

        /// <summary>
        /// Doubles single quotes so a'b becomes a''b inside a T-SQL literal; null becomes empty.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Wraps in brackets and doubles closing brackets, e.g. a]b becomes [a]]b].
        /// </summary>
        private static string QuoteName(string value)
        {
            return "[" + (value ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Probes ##afpTempBackup1, 2 and so on until OBJECT_ID returns NULL, which arrives as
        /// DBNull with an empty string form. Returns the first free name; the loop has no upper
        /// bound.
        /// </summary>
        protected string FindUniqueTemporaryTableName(SqlConnection connection)
        {
            var attempts = 0;
            var command = new SqlCommand { Connection = connection };

            while (true)
            {
                attempts += 1;
                var commandText = "SELECT OBJECT_ID('tempdb..##afpTempBackup" + attempts + "') as xyz";
                command.CommandText = commandText;
                if (command.ExecuteScalar().ToString() == "")
                    break;
            }
            return "afpTempBackup" + attempts;
        }
    }
}
