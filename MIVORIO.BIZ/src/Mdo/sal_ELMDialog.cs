/*
 * Maps one row of the sal_ELMDialog table through DevExpress XPO: a story id, a request id, a
 * response id and a binary payload. Each setter goes through SetPropertyValue, so the owning
 * Session records the change and writes it on commit. Id forwards to the generated key, so code
 * written against BaseMDO<int> can read and set the row's identity without knowing this column.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Dao;
using Commons.API.DAL;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_ELMDialog : BaseMDO<int>
    {
        int fSalElmdialogId;
        /// <summary>
        /// Key(true) lets XPO generate the value on first save, so a new object carries 0 here
        /// until it is committed.
        /// </summary>
        [Key(true)]
        [Persistent("sal_ELMDialog_id")]
        public int SalElmdialogId
        {
            get { return fSalElmdialogId; }
            set { SetPropertyValue<int>("SalElmdialogId", ref fSalElmdialogId, value); }
        }

        string fStoryid;
        /// <summary>
        /// Nullable(false) marks StoryID NOT NULL when XPO builds the schema; the setter does not
        /// check, so a null is rejected only by the database on save.
        /// </summary>
        [Persistent("StoryID"), Nullable(false)]
        public string Storyid
        {
            get { return fStoryid; }
            set { SetPropertyValue<string>("Storyid", ref fStoryid, value); }
        }

        string fResponseid;
        [Persistent(@"ResponseID"), Size(-1)]
        public string Responseid
        {
            get { return fResponseid; }
            set { SetPropertyValue<string>("Responseid", ref fResponseid, value); }
        }

        string fRequestid;
        [Persistent(@"RequestID"), Size(-1)]
        public string Requestid
        {
            get { return fRequestid; }
            set { SetPropertyValue<string>("Requestid", ref fRequestid, value); }
        }

        byte[] fData;
        /// <summary>
        /// Size(-1) gives an unlimited column for the raw bytes.
        /// </summary>
        [Persistent(@"data"), Size(-1), MemberDesignTimeVisibility(true)]
        public byte[] Data
        {
            get { return fData; }
            set { SetPropertyValue<byte[]>("Data", ref fData, value); }
        }

        public sal_ELMDialog(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Reads and writes SalElmdialogId, so setting Id also raises the key's change
        /// notification.
        /// </summary>
        public override int Id
        {
            get
            {
                return SalElmdialogId;
            }
            set
            {
                SalElmdialogId = value;
            }
        }
    }
}
