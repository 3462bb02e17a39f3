/*
 * Maps one persisted row to XPO as an XPLiteObject, linked to a sal_vorerfassung object and
 * holding a type and base code, three numeric values and five further keys. Only fk_vorerfassung
 * is an object reference, and its setter compares references and calls OnChanged itself. Every
 * other value is a plain int or double written through SetPropertyValue. No property derives one
 * value from another, and no getter changes what is stored.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_fibuvorerfassung : XPLiteObject
    {
        private int fkey_fibuvorerfassung;
        private sal_vorerfassung ffk_vorerfassung;
        private int fverteiltyp;
        private int fstamm;
        private double feinheit;
        private double fansatz;
        private double fbetrag;
        private int ffk_fibusoll;
        private int ffk_fibuhaben;
        private int ffk_kst;
        private int ffk_sicht3;
        private int ffk_sicht4;

        /// <summary>
        /// The key is not generated, so callers assign a unique value before a new row is saved.
        /// </summary>
        [Key()]
        public int key_fibuvorerfassung
        {
            get { return fkey_fibuvorerfassung; }
            set { SetPropertyValue<int>(nameof(key_fibuvorerfassung), ref fkey_fibuvorerfassung, value); }
        }

        /// <summary>
        /// This is the only association in the class; XPO resolves it to a sal_vorerfassung object,
        /// while the other fk_ values stay bare integers.
        /// </summary>
        public sal_vorerfassung fk_vorerfassung
        {
            get { return this.ffk_vorerfassung; }
            set
            {
                sal_vorerfassung oldValue = this.ffk_vorerfassung;
                if ((oldValue != value))
                {
                    this.ffk_vorerfassung = value;
                    this.OnChanged("fk_vorerfassung", oldValue, value);
                }
            }
        }

        /// <summary>
        /// verteiltyp and stamm are stored as given; the class checks no range and allows no null,
        /// so an unset value reads as 0.
        /// </summary>
        public int verteiltyp
        {
            get { return fverteiltyp; }
            set { SetPropertyValue<int>(nameof(verteiltyp), ref fverteiltyp, value); }
        }

        public int stamm
        {
            get { return fstamm; }
            set { SetPropertyValue<int>(nameof(stamm), ref fstamm, value); }
        }

        /// <summary>
        /// einheit, ansatz and betrag are set independently; changing einheit or ansatz leaves
        /// betrag unchanged.
        /// </summary>
        public double einheit
        {
            get { return this.feinheit; }
            set { SetPropertyValue<double>(nameof(einheit), ref feinheit, value); }
        }

        public double ansatz
        {
            get { return this.fansatz; }
            set { SetPropertyValue<double>(nameof(ansatz), ref fansatz, value); }
        }

        public double betrag
        {
            get { return this.fbetrag; }
            set { SetPropertyValue<double>(nameof(betrag), ref fbetrag, value); }
        }

        /// <summary>
        /// The account, cost-centre and view keys are plain ints, so XPO neither loads the rows
        /// they name nor checks them, and an unset key reads as 0.
        /// </summary>
        public int fk_fibusoll
        {
            get { return this.ffk_fibusoll; }
            set { SetPropertyValue<int>(nameof(fk_fibusoll), ref ffk_fibusoll, value); }
        }

        public int fk_fibuhaben
        {
            get { return this.ffk_fibuhaben; }
            set { SetPropertyValue<int>(nameof(fk_fibuhaben), ref ffk_fibuhaben, value); }
        }

        public int fk_kst
        {
            get { return this.ffk_kst; }
            set { SetPropertyValue<int>(nameof(fk_kst), ref ffk_kst, value); }
        }

        public int fk_sicht3
        {
            get { return this.ffk_sicht3; }
            set { SetPropertyValue<int>(nameof(fk_sicht3), ref ffk_sicht3, value); }
        }

        public int fk_sicht4
        {
            get { return this.ffk_sicht4; }
            set { SetPropertyValue<int>(nameof(fk_sicht4), ref ffk_sicht4, value); }
        }

        public sal_fibuvorerfassung(Session session) : base(session)
        {
        }

        public sal_fibuvorerfassung() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// Called only for newly created objects; nothing is initialized beyond the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }
}
