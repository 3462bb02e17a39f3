/*
 * XPO mapping of adm_vers_data: a Codenummer entry under an AdmVersichHist record with an optional
 * Wert, an optional Fromdate/Todate span, Archived, Pg, four comments and four labels.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// One coded value of an insurance history.
    /// </summary>
    [Persistent("adm_vers_data")]
    public class AdmVersData : XPLiteObject, IMdo
    {
        public AdmVersData(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// Maps to fk_versichhist, as the other child tables of AdmVersichHist do.
        /// </summary>
        [Persistent("fk_versichhist")]
        public int FkVersichhist { get; set; }
        /// <summary>
        /// Nullable, so a missing Wert reads as null and not as 0.
        /// </summary>
        public double? Wert { get; set; }
        /// <summary>
        /// Both dates are nullable, so either end of the span can be open.
        /// </summary>
        public DateTime? Fromdate { get; set; }
        public DateTime? Todate { get; set; }
        public bool Archived { get; set; }
        public string Pg { get; set; }
        /// <summary>
        /// Codenummer is a required int, so a new object starts at 0.
        /// </summary>
        public int Codenummer { get; set; }
        public string Kommentar0 { get; set; }
        public string Kommentar1 { get; set; }
        public string Kommentar2 { get; set; }
        public string Kommentar3 { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
    }
}
