/*
 * XPO mapping of adm_user_opt: a language code, report favourites text and a last-client flag for
 * one user.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// Options of one user.
    /// </summary>
    [Persistent("adm_user_opt")]
    public class AdmUserOpt : XPLiteObject, IMdo
    {
        public AdmUserOpt(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public int Language { get; set; }
        /// <summary>
        /// Size(Unlimited) lifts XPO's default 100-character string limit, so ReportFav maps to an
        /// unbounded text column.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string ReportFav { get; set; }
        /// <summary>
        /// A plain int user id; IUserOptionsDao.GetByUser returns a single record for it.
        /// </summary>
        public int FKAdmUser { get; set; }
        public bool UseLastClient { get; set; }
    }
}
