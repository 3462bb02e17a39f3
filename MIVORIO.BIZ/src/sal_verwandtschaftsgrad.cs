/*
 * Maps one persisted lookup row to XPO as an XPLiteObject, with four numbered descriptions, a
 * short code and a deleted flag. Unlike the other text-holding classes here, its getters return
 * stored values unchanged, with no null mapping and no SecureTrim. All writes go through
 * SetPropertyValue.
 */
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_verwandtschaftsgrad : XPLiteObject
    {
        private int fkey_verwandtschaftsgrad;
        private string fbezeichnung0;
        private string fbezeichnung1;
        private string fbezeichnung2;
        private string fbezeichnung3;
        private string fkuerzel;
        private bool _deleted;

        /// <summary>
        /// Key without arguments leaves key generation off, so the caller supplies
        /// key_verwandtschaftsgrad for a new row.
        /// </summary>
        [Key]
        public int key_verwandtschaftsgrad
        {
            get { return fkey_verwandtschaftsgrad; }
            set { SetPropertyValue<int>(nameof(key_verwandtschaftsgrad), ref fkey_verwandtschaftsgrad, value); }
        }

        /// <summary>
        /// The four descriptions and kuerzel are returned as stored, so an empty string reads as ""
        /// and surrounding whitespace is kept.
        /// </summary>
        public string bezeichnung0
        {
            get { return fbezeichnung0; }
            set { SetPropertyValue<string>(nameof(bezeichnung0), ref fbezeichnung0, value); }
        }

        public string bezeichnung1
        {
            get { return fbezeichnung1; }
            set { SetPropertyValue<string>(nameof(bezeichnung1), ref fbezeichnung1, value); }
        }

        public string bezeichnung2
        {
            get { return fbezeichnung2; }
            set { SetPropertyValue<string>(nameof(bezeichnung2), ref fbezeichnung2, value); }
        }

        public string bezeichnung3
        {
            get { return fbezeichnung3; }
            set { SetPropertyValue<string>(nameof(bezeichnung3), ref fbezeichnung3, value); }
        }

        public string kuerzel
        {
            get { return fkuerzel; }
            set { SetPropertyValue<string>(nameof(kuerzel), ref fkuerzel, value); }
        }

        /// <summary>
        /// Deleted is capitalised, unlike the lowercase deleted property elsewhere; setting it
        /// changes only the stored flag and leaves the row in place.
        /// </summary>
        public bool Deleted
        {
            get { return this._deleted; }
            set { SetPropertyValue<bool>(nameof(Deleted), ref this._deleted, value); }
        }

        public sal_verwandtschaftsgrad(Session session) : base(session)
        {
        }

        /// <summary>
        /// Without a session, the object belongs to Session.DefaultSession.
        /// </summary>
        public sal_verwandtschaftsgrad() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// No defaults are assigned when a new object is built.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }
}
