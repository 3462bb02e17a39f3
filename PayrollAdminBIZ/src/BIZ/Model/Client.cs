/*
 * Plain data class for a client. It carries the common audit fields (id, creation and update times
 * and users) and the client's catalog, name, server, people and flags.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class Client : IClient
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public string Catalog { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Id of the database server that hosts the catalog, kept as an int rather than an
        /// IDbServer.
        /// </summary>
        public int DbServer { get; set; }
        public int? Verantwortlicher { get; set; }
        public int? Stellvertreter { get; set; }
        public bool Deactivated { get; set; }
        public bool Vorlage { get; set; }
        public int? CompanyId { get; set; }
    }
}
