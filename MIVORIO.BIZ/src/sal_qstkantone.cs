/*
 * Persists one withholding-tax canton record on BaseMDO<int>, with Id mapped onto key_qstkanton.
 * Besides that key it holds a history association, a designation, several nullable integer
 * settings, a year key, a reference to sal_kantone and a separate canton string. Setters use
 * SetPropertyValue or OnChanged, so XPO sees every change except on the association property.
 */
using Commons;
using DevExpress.Xpo;
using PayrollAdminBIZ;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ {
    public class sal_qstkantone : BaseMDO<int> {
        /// <summary>
        /// Starts at Commons.Unassigned.Int so a new object can be told apart from one whose key
        /// was set. Key(false) means XPO never generates it.
        /// </summary>
        private int fkey_qstkanton = (int) Unassigned.Int;
        [Key(false)]
        public int key_qstkanton 
        {
            get { return fkey_qstkanton; }
            set { SetPropertyValue("key_qstkanton", ref fkey_qstkanton, value); }
        }

        /// <summary>
        /// The getter reads the field directly. The setter goes through key_qstkanton, so setting
        /// Id is tracked like setting the key.
        /// </summary>
        public override int Id
        {
            get { return fkey_qstkanton; }
            set { key_qstkanton = value;  }
        }

        /// <summary>
        /// This end of the association is matched by name, so the other side must carry the same
        /// "sal_versicherungenHist-sal_qstkantone" name. As an auto-property it raises no change
        /// notification when assigned.
        /// </summary>
        [Association("sal_versicherungenHist-sal_qstkantone")]
        public sal_versicherungenHist fk_versichhist {
            get;
            set;
        }

        string fbezeichnung;
        public string bezeichnung 
        {
            get { return fbezeichnung; }
            set { SetPropertyValue("bezeichnung", ref fbezeichnung, value); }
        }

        /// <summary>
        /// These nullable columns keep null apart from zero, so an absent setting stays
        /// distinguishable from a stored 0.
        /// </summary>
        int? ffk_versicherung;
        public int? fk_versicherung 
        {
            get { return ffk_versicherung; }
            set { SetPropertyValue("fk_versicherung", ref ffk_versicherung, value);  }
        }

        int? fqst_prozenttabellen;
        public int? qst_prozenttabellen 
        {
            get { return fqst_prozenttabellen; }
            set { SetPropertyValue("qst_prozenttabellen", ref fqst_prozenttabellen, value); }
        }

        int? fqst_frankentabellen;
        public int? qst_frankentabellen 
        {
            get { return fqst_frankentabellen; }
            set { SetPropertyValue("qst_frankentabellen", ref fqst_frankentabellen, value); }
        }

        int? fqst_keinekirchsteuer;
        public int? qst_keinekirchsteuer 
        {
            get { return fqst_keinekirchsteuer; }
            set { SetPropertyValue("qst_keinekirchsteuer", ref fqst_keinekirchsteuer, value); }
        }

        int? fqst_nurkirchsteuer;
        public int? qst_nurkirchsteuer 
        {
            get { return fqst_nurkirchsteuer; }
            set { SetPropertyValue("qst_nurkirchsteuer", ref fqst_nurkirchsteuer, value); }
        }

        int? fqst_berechnungstur;
        public int? qst_berechnungstur 
        {
            get { return fqst_berechnungstur; }
            set { SetPropertyValue("qst_berechnungstur", ref fqst_berechnungstur, value); }
        }

        int? ffk_familienak;
        public int? fk_familienak 
        {
            get { return ffk_familienak; }
            set { SetPropertyValue("fk_familienak", ref ffk_familienak, value); }
        }

        int? ffk_jahr;
        public int? fk_jahr 
        {
            get { return ffk_jahr; }
            set { SetPropertyValue("fk_jahr", ref ffk_jahr, value); }
        }

        sal_kantone ffk_kanton;
        public sal_kantone fk_kanton 
        {
            get { return ffk_kanton; }
            set
            {
                // Returns early when the same instance is assigned, so no change is recorded.
                sal_kantone oldValue = ffk_kanton;
                if (ReferenceEquals(oldValue, value)) return;
                ffk_kanton = value;
                OnChanged("fk_kanton", oldValue, value);
            }
        }

        string fkanton;
        /// <summary>
        /// Held apart from fk_kanton: setting either one leaves the other unchanged.
        /// </summary>
        public string kanton 
        {
            get { return fkanton; }
            set { SetPropertyValue("kanton", ref fkanton, value); }
        }

        /// <summary>
        /// Objects built with a given session persist through it, and the parameterless constructor
        /// uses XPO's default session.
        /// </summary>
        public sal_qstkantone(Session session) : base (session) { }
        public sal_qstkantone() : base(DevExpress.Xpo.Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
