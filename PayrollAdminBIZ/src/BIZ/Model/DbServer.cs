/*
 * Database server record that builds SQL Server connection strings from its name, security mode
 * and credentials. Both strings are rebuilt on every read; the masked one puts asterisks where the
 * password would go.
 */
using System;
using System.Data.SqlClient;
using Commons.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class DbServer : IDbServer
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public string Name { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string DBUser { get; set; }
        public string DBPassword { get; set; }
        public bool? Check { get; set; }

        /// <summary>
        /// Reflects the current DBPassword each time it is read, so changing the password changes
        /// the next string.
        /// </summary>
        public string ConnectionString => Build(DBPassword);
        public string MaskedConnectionString => Build("****");

        /// <summary>
        /// DataSource is the server Name, and a null DBUser or password is set as empty text.
        /// </summary>
        private string Build(string password) => new SqlConnectionStringBuilder
        {
            DataSource = Name,
            IntegratedSecurity = IntegratedSecurity,
            UserID = DBUser ?? string.Empty,
            Password = password ?? string.Empty
        }.ConnectionString;
    }
}
