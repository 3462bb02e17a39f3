/*
 * Persists one withholding-tax period of an employee, keyed by the employee key together with the
 * period's start date. Each row carries an end date, a code, a child count, nullable location and
 * canton keys, a tariff and three integer fields. Because the key is a struct set directly,
 * callers must fill it before saving.
 */
using System;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Composite key whose two fields map to the columns fk_mitarbeiter and vondatum. An employee
    /// may hold several periods, but only with distinct start dates.
    /// </summary>
    public struct MitarbeiterQstKey
    {
        [Persistent("fk_mitarbeiter")]
        public int fk_mitarbeiter;
        [Persistent("vondatum")]
        public DateTime vondatum;

        public MitarbeiterQstKey(int perskey, DateTime von)
        {
            this.fk_mitarbeiter = perskey;
            this.vondatum = von;
        }
    }

    public class sal_mitarbeiterqst : BaseMDO<MitarbeiterQstKey> {
        /// <summary>
        /// Key(false) on a struct field makes XPO treat both members as one composite key that it
        /// never generates.
        /// </summary>
        [Key(false)]
        [Persistent]
        public MitarbeiterQstKey key;

        /// <summary>
        /// Reads and writes the key field directly, with no SetPropertyValue, so changing Id raises
        /// no change notification.
        /// </summary>
        public override MitarbeiterQstKey Id
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// Non-nullable, so an unset end date holds DateTime.MinValue rather than null.
        /// </summary>
        DateTime fbisdatum;
        public DateTime bisdatum 
        {
            get { return fbisdatum; }
            set { SetPropertyValue("bisdatum", ref fbisdatum, value); }
        }

        string fqstcode;
        /// <summary>
        /// The column is limited to 50 characters, and reads come back through SecureTrim.
        /// </summary>
        [DbType("varchar(50)")]
        public string qstcode 
        {
            get { return Commons.Helper.SecureTrim(fqstcode); }
            set { SetPropertyValue("qstcode", ref fqstcode, value); }
        }

        int fqstkinder;
        public int qstkinder 
        {
            get { return fqstkinder; }
            set { SetPropertyValue<int>("qstkinder", ref fqstkinder, value); }
        }

        int? ffk_qstort;
        public int? fk_qstort 
        {
            get { 
                return ffk_qstort;
            }
            set { 
                SetPropertyValue("fk_qstort", ref ffk_qstort, value);
            }
        }

        string ftarif;
        public string tarif 
        {
            // The tariff is also returned through SecureTrim, while the stored value stays as it
            // was set.
            get { return Commons.Helper.SecureTrim(ftarif); }
            set { SetPropertyValue("tarif", ref ftarif, value); }
        }

        int fkirchensteuer;
        public int kirchensteuer 
        {
            get { return fkirchensteuer; }
            set { SetPropertyValue<int>("kirchensteuer", ref fkirchensteuer, value); }
        }

        int fgrenzgaenger;
        public int grenzgaenger 
        {
            get { return fgrenzgaenger; }
            set { SetPropertyValue<int>("grenzgaenger", ref fgrenzgaenger, value); }
        }

        int fdisident;
        public int disident 
        {
            get { return fdisident; }
            set  { SetPropertyValue<int>("disident", ref fdisident, value); }
        }

        /// <summary>
        /// Held as a plain nullable key rather than a reference to sal_qstkantone, so XPO loads no
        /// related object for it.
        /// </summary>
        int? ffk_qstkanton;
        public int? fk_qstkanton 
        {
            get { return ffk_qstkanton; }
            set { SetPropertyValue("fk_qstkanton", ref ffk_qstkanton, value); }
        }

        public sal_mitarbeiterqst(Session session) : base (session) { }
        public sal_mitarbeiterqst() : base(DevExpress.Xpo.Session.DefaultSession) { }
    }
}
