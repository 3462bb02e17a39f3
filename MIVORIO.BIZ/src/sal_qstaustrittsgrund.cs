/*
 * Persists a withholding-tax exit reason with a database-generated integer key and two unbounded
 * varchar text columns. Their getters return the text passed through Commons.Helper.SecureTrim.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_qstaustrittsgrund : XPLiteObject
    {
        int fQSTAUS_ID;
        /// <summary>
        /// Key(true) lets XPO generate the value on first save, so new objects need not set
        /// QSTAUS_ID.
        /// </summary>
        [Key(true)]
        public int QSTAUS_ID
        {
            get
            {
                return fQSTAUS_ID;
            }
            set
            {
                SetPropertyValue<int>("QSTAUS_ID", ref fQSTAUS_ID, value);
            }
        }

        string fKuerzel;
        [DbType("varchar(MAX)")]
        public string Kuerzel
        {
            // Only reads go through SecureTrim. The setter stores the value exactly as given, and
            // that is what gets persisted.
            get { return Commons.Helper.SecureTrim(fKuerzel); }
            set { SetPropertyValue("Kuerzel", ref fKuerzel, value); }
        }

        string fBezeichnung;
        [DbType("varchar(MAX)")]
        public string Bezeichnung
        {
            get { return Commons.Helper.SecureTrim(fBezeichnung); }
            set { SetPropertyValue("Bezeichnung", ref fBezeichnung, value); }
        }

        public sal_qstaustrittsgrund(Session session) : base (session) { }
        public sal_qstaustrittsgrund() : base(DevExpress.Xpo.Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
