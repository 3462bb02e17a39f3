/*
 * XPO mapping of adm_dyn_fak: rows under an AdmVersichHist record, each with a Zulagenart,
 * optional Operatorvon/Operatorbis, age and children bounds, and optional Monatsansatz,
 * Stundenansatz and Tagesansatz values.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// One row of the family allowance (FAK) table of an insurance history; GetFakTarif reads it by SQL.
    /// </summary>
    [Persistent("adm_dyn_fak")]
    public class AdmDynFak : XPLiteObject, IMdo
    {
        public AdmDynFak(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// Same fk_versichhist column as AdmDynAhv and AdmVersData, linking the row to its parent.
        /// </summary>
        [Persistent("fk_versichhist")]
        public int FkVersichhist { get; set; }
        /// <summary>
        /// Almost every column is nullable, so readers must handle null bounds and amounts.
        /// </summary>
        public int? Zeile { get; set; }
        public int Zulagenart { get; set; }
        public int? Operatorvon { get; set; }
        public int? Operatorbis { get; set; }
        public int? Vonalter { get; set; }
        public int? Bisalter { get; set; }
        public int? Vonkinder { get; set; }
        public int? Biskinder { get; set; }
        public double? Monatsansatz { get; set; }
        public double? Stundenansatz { get; set; }
        public double? Tagesansatz { get; set; }
    }
}
