/*
 * Maps one mail text to XPO through BaseMDO<int>, holding a subject and body of unlimited length
 * together with a language key and a report type. The key is generated by XPO, and the Id override
 * exposes it to BaseMDO's generic code. All writes go through SetPropertyValue, and getters return
 * stored values unchanged.
 */
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    public class sal_mailtexte : BaseMDO<int>
    {
        private int fkey_mailtext;
        private string fBetreff;
        private string fBody;
        private int ffk_sprache;
        private int fReportTyp;

        /// <summary>
        /// Key(true) turns on key generation, so XPO assigns key_mailtext when a new object is
        /// saved, and callers need not set it.
        /// </summary>
        [Key(true)]
        public int key_mailtext
        {
            get { return fkey_mailtext; }
            set { SetPropertyValue<int>(nameof(key_mailtext), ref fkey_mailtext, value); }
        }

        /// <summary>
        /// SizeAttribute.Unlimited maps Betreff and Body to unbounded text columns instead of XPO's
        /// default string size.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Betreff
        {
            get { return fBetreff; }
            set { SetPropertyValue<string>(nameof(Betreff), ref fBetreff, value); }
        }

        [Size(SizeAttribute.Unlimited)]
        public string Body
        {
            get { return fBody; }
            set { SetPropertyValue<string>(nameof(Body), ref fBody, value); }
        }

        /// <summary>
        /// fk_sprache and ReportTyp are plain ints with no range check; unset values read as 0.
        /// </summary>
        public int fk_sprache
        {
            get { return this.ffk_sprache; }
            set { SetPropertyValue<int>(nameof(fk_sprache), ref this.ffk_sprache, value); }
        }

        public int ReportTyp
        {
            get { return this.fReportTyp; }
            set { SetPropertyValue<int>(nameof(ReportTyp), ref fReportTyp, value); }
        }
        /// <summary>
        /// Id reads and writes key_mailtext, so setting Id raises the change under the name
        /// key_mailtext and both always hold the same number.
        /// </summary>
        public override int Id
        {
            get { return key_mailtext; }
            set
            {
                key_mailtext = value;
            }
        }

        public sal_mailtexte(Session session) : base(session)
        {
        }

        public sal_mailtexte() : base(Session.DefaultSession)
        {

        }

        /// <summary>
        /// Runs only for newly created objects; no defaults are set beyond the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
