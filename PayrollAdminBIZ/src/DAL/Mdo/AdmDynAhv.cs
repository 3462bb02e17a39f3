/*
 * XPO mapping of adm_dyn_ahv: a row under an AdmVersichHist record with Zeile, a code, four labels
 * and remarks, a LohnAb/LohnBis range, the doubles AnM, AnW, AgM, AgW and an Archived flag.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// One row of the AHV contribution table of an insurance history.
    /// </summary>
    [Persistent("adm_dyn_ahv")]
    public class AdmDynAhv : XPLiteObject, IMdo
    {
        public AdmDynAhv(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// Mapped explicitly to the fk_versichhist column that points to the AdmVersichHist parent,
        /// as in AdmDynFak and AdmVersData.
        /// </summary>
        [Persistent("fk_versichhist")]
        public int FkVersichhist { get; set; }
        /// <summary>
        /// Zeile is a plain int here, whereas AdmDynFak declares it nullable; a new object starts
        /// at 0.
        /// </summary>
        public int Zeile { get; set; }
        public string Code { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        /// <summary>
        /// Plain doubles, so both bounds start at 0 on a new object and compare with floating-point
        /// semantics.
        /// </summary>
        public double LohnAb { get; set; }
        public double LohnBis { get; set; }
        public double AnM { get; set; }
        public double AnW { get; set; }
        public double AgM { get; set; }
        public double AgW { get; set; }
        public string Bemerkung0 { get; set; }
        public string Bemerkung1 { get; set; }
        public string Bemerkung2 { get; set; }
        public string Bemerkung3 { get; set; }
        public bool Archived { get; set; }
    }
}
