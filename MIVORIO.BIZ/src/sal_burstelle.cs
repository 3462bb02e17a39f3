/*
 * Maps a dated position row that ties a sal_bur record to a sal_xxmitarbeiterstelle through two
 * XPO associations, plus a reporting flag. Each setter goes through SetPropertyValue, so changes
 * are tracked by the owning session.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_burstelle : XPLiteObject
    {
        public sal_burstelle(Session session)
            : base(session)
        {
        }

        public sal_burstelle()
            : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction for newly created objects, not for ones loaded from the
        /// database, so defaults for new rows would go here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Key(true) lets XPO generate the key value when the row is first saved.
        /// </summary>
        [Key(true)]
        public int BURStell_ID
        {
            get => fBURStell_ID;
            set => SetPropertyValue("BURStell_ID", ref fBURStell_ID, value);
        }

        private int fBURStell_ID;
        [DbType("datetime NOT")]
        public System.DateTime Von
        {
            get => fVon;
            set => SetPropertyValue("Von", ref fVon, value);
        }

        private System.DateTime fVon;
        [Association(@"sal_xxmitarbeiterstelle-sal_burstelle")]
        public sal_xxmitarbeiterstelle fk_Stelle_Key
        {
            get => ffk_Stelle_Key;
            set => SetPropertyValue("fk_Stelle_Key", ref ffk_Stelle_Key, value);
        }

        private sal_xxmitarbeiterstelle ffk_Stelle_Key;
        /// <summary>
        /// This end of the association carries the foreign key; assigning it also updates
        /// sal_bur.sal_burstelle.
        /// </summary>
        [Association(@"sal_bur-sal_burstelle")]
        public sal_bur fk_bur
        {
            get => ffk_bur;
            set => SetPropertyValue("fk_bur", ref ffk_bur, value);
        }

        private sal_bur ffk_bur;

        public bool FAKGemeldet
        {
            get => fFAKGemeldet;
            set => SetPropertyValue("FAKGemeldet", ref fFAKGemeldet, value);
        }

        private bool fFAKGemeldet;
    }
}
