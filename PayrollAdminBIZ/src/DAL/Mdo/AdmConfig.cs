/*
 * XPO mapping of adm_config, the key/value row that ConfigDao reads and writes, with four
 * Bezeichnung text columns.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A configuration value by key.
    /// </summary>
    [Persistent("adm_config")]
    public class AdmConfig : XPLiteObject, IMdo
    {
        public AdmConfig(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// ConfigDao finds rows by this column through criteria; nothing in this class makes it
        /// unique.
        /// </summary>
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Numbered variants Bezeichnung0 to Bezeichnung3, the same pattern used in AdmDynAhv and
        /// AdmVersData.
        /// </summary>
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
    }
}
