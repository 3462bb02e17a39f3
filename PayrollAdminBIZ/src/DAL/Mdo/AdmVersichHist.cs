using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A dated history of an insurance type (and canton); its rows in adm_vers_data and adm_dyn_* point to it by fk_versichhist.
    /// </summary>
    [Persistent("adm_versichhist")]
    public class AdmVersichHist : XPLiteObject, IMdo
    {
        public AdmVersichHist(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public int Typ { get; set; }
        public string Kanton { get; set; }
        public DateTime Von { get; set; }
    }
}
