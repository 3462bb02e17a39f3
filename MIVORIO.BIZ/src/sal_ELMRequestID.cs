using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public  class sal_ELMRequestID : XPLiteObject
    {
        private int fKey_ELMRequestID;
        [Key(true)]
        public int Key_ELMRequestID
        {
            get { return fKey_ELMRequestID; }
            set { SetPropertyValue("Key_ELMRequestID", ref fKey_ELMRequestID, value); }
        }
        private string fRequest_ID;
        [DbType("varchar(MAX)")]
        public string Request_ID
        {
            // Reads go through Commons.Helper.SecureTrim, while writes store the value as given.
            get { return Commons.Helper.SecureTrim(fRequest_ID); }
            set { SetPropertyValue("Request_ID", ref fRequest_ID, value); }
        }
        public sal_ELMRequestID(DevExpress.Xpo.Session session) : base(session) { }
        /// <summary>
        /// Binds to Session.DefaultSession for callers that do not pass a session.
        /// </summary>
        public sal_ELMRequestID() : base(DevExpress.Xpo.Session.DefaultSession) { }
    }
}
