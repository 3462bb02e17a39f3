/*
 * Maps one persistent XPO record, keyed by an integer, that links a sal_firma and a
 * sal_versicherungen and carries a from/to date pair, a label, four numbered labels and insert
 * metadata. Every setter goes through XPO change tracking, so the session knows which properties
 * to write. String getters pass the stored field through SecureTrim, so a value read back can
 * differ from the value stored.
 */
using Commons;
using DevExpress.Xpo;
using Payroll.Model;
using System;

namespace MIVORIO.BIZ {
    public class sal_individualtabellen : XPLiteObject {
        public sal_individualtabellen(Session session) : base(session) { }
        /// <summary>
        /// Binds the object to Session.DefaultSession rather than to a caller's session, so it is
        /// loaded and saved through that default session.
        /// </summary>
        public sal_individualtabellen() : base(DevExpress.Xpo.Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }


        int fkey_individual;
        /// <summary>
        /// Key without AutoGenerate, so XPO does not create the value; it must be assigned before
        /// the object is saved.
        /// </summary>
        [Key]
        public int key_individual
        {
            get => fkey_individual;
            set => SetPropertyValue(nameof(key_individual), ref fkey_individual, value);
        }

        sal_firma ffk_firma;
        public sal_firma fk_firma
        {
            get => ffk_firma;
            // Returns early on the same reference so a repeated assignment records no change;
            // otherwise OnChanged receives the old and new firm so XPO marks the property as
            // modified.
            set
            {
                if (ffk_firma == value) return;
                sal_firma ffk_firmate = ffk_firma;
                ffk_firma = value;
                OnChanged(nameof(fk_firma), ffk_firmate, value);
            }
        }

        string fbezeichnung;
        public string bezeichnung
        {
            // The field keeps the untrimmed value and SetPropertyValue compares against it; only
            // reads are trimmed.
            get => fbezeichnung.SecureTrim();
            set => SetPropertyValue(nameof(bezeichnung), ref fbezeichnung, value);
        }

        sal_versicherungen ffk_versicherung;
        public sal_versicherungen fk_versicherung
        {
            get => ffk_versicherung;
            // Same pattern as fk_firma: skip an identical reference, then report the old and new
            // values to OnChanged.
            set
            {
                if (ffk_versicherung == value) return;
                sal_versicherungen ffk_versicherungte = ffk_versicherung;
                ffk_versicherung = value;
                OnChanged(nameof(fk_versicherung), ffk_versicherungte, value);
            }
        }

        DateTime ffromdate;
        public DateTime fromdate
        {
            get => ffromdate;
            set => SetPropertyValue(nameof(fromdate), ref ffromdate, value);
        }

        DateTime ftodate;
        public DateTime todate
        {
            get => ftodate;
            set => SetPropertyValue(nameof(todate), ref ftodate, value);
        }

        DateTime finsertdate;
        public DateTime insertdate
        {
            // The insert metadata is stored exactly as assigned; nothing in this class fills it
            // in.
            get => finsertdate;
            set => SetPropertyValue(nameof(insertdate), ref finsertdate, value);
        }

        string finsertuser;
        public string insertuser
        {
            get => finsertuser.SecureTrim();
            set => SetPropertyValue(nameof(insertuser), ref finsertuser, value);
        }

        string finsertmachine;
        public string insertmachine
        {
            get => finsertmachine.SecureTrim();
            set => SetPropertyValue(nameof(insertmachine), ref finsertmachine, value);
        }

        string fbezeichnung0;
        /// <summary>
        /// Bezeichnung0 through Bezeichnung3 follow the same trim-on-read pattern as bezeichnung.
        /// </summary>
        public string Bezeichnung0 { 
            get => fbezeichnung0.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung0), ref fbezeichnung0, value);
        }

        string fbezeichnung1;
        public string Bezeichnung1 {
            get => fbezeichnung1.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung1), ref fbezeichnung1, value);
        }

        string fbezeichnung2;
        public string Bezeichnung2 {
            get => fbezeichnung2.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung2), ref fbezeichnung2, value);
        }

        string fbezeichnung3;
        public string Bezeichnung3 {
            get => fbezeichnung3.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung3), ref fbezeichnung3, value);
        }


    }
}
