/*
 * XPO mapping of the adm_client table: audit columns, then name, catalog, the server id it sits
 * on, optional person and company ids, and the Deactivated and Vorlage flags.
 */
using System;
using Commons.API.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A client: its database (Catalog) on a database server.
    /// </summary>
    [Persistent("adm_client")]
    public class AdmClient : XPLiteObject, IMdo
    {
        public AdmClient(Session session) : base(session) { }

        /// <summary>
        /// Key(true) lets XPO generate the id on first save.
        /// </summary>
        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public string Catalog { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Non-nullable, so every client row names a server, while the company and person ids may
        /// be null.
        /// </summary>
        public int FKDbserverId { get; set; }
        public int? FKVerantwortlicher { get; set; }
        public int? FKStellvertreter { get; set; }
        public bool Deactivated { get; set; }
        public bool Vorlage { get; set; }
        public int? FKCompany { get; set; }

        /// <summary>
        /// Criteria operands for queries on this class; nameof keeps the column name in step with
        /// the property.
        /// </summary>
        public static class Fields
        {
            /// <summary>
            /// Returns a new operand on each access, naming the FKCompany property for use in
            /// criteria.
            /// </summary>
            public static OperandProperty FKCompany => new OperandProperty(nameof(AdmClient.FKCompany));
        }
    }
}
