/*
 * Defines the three-part wage code key and the XPO object that carries it, exposing the key both
 * as the persisted key field and as the Id override of BaseMDO. Label getters return SecureTrim of
 * the stored text, and setters go through SetPropertyValue.
 */
using Commons;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;
using Commons.API.i18n;
using static Commons.API.Data;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Mutable struct key: copies are independent, so a changed copy must be written back as a
	/// whole.
	/// </summary>
	public struct LohncodesKey : ILohnCodeKey
	{
		public LohncodesKey(int Feld, int nr, sal_firma Firma)
		{
			fk_lohncode = Feld;
			lohncodenr = nr;
			fk_firma = Firma;
		}

		[Persistent("fk_lohncode")]
		public int fk_lohncode { get; set; }

		[Persistent("lohncodenr")]
		public int lohncodenr { get; set; }

		[Persistent("fk_firma")]
		public sal_firma fk_firma { get; set; }

		/// <summary>
		/// Leaves out fk_firma, so keys that differ only in company print the same. For example,
		/// (3, 12, any firm) gives LohncodesKey[fk_lohncode:3, lohncodenr:12].
		/// </summary>
		public override string ToString()
		{
			return $"{nameof(LohncodesKey)}[fk_lohncode:{fk_lohncode}, lohncodenr:{lohncodenr}]";
		}
	}

	/// <summary>
	/// Key(false) below means the caller must assign key, directly or through Id, before saving.
	/// </summary>
	public class sal_lohncodes : BaseMDO<LohncodesKey>, I18nBezeichnung
	{
		[Key(false)]
		[Persistent()]
		public LohncodesKey key;

		private string fbezeichnung0 = default;
        private string fbezeichnung1 = default;
        private string fbezeichnung2 = default;
        private string fbezeichnung3 = default;

        [Persistent("bezeichnung0")]
        public string Bezeichnung0
        {
            get
            {
                return fbezeichnung0.SecureTrim();
            }
            set
            {
                this.SetPropertyValue<string>("Bezeichnung0", ref this.fbezeichnung0, value);
            }
        }
        [Persistent("bezeichnung1")]
        public string Bezeichnung1
        {
            get
            {
                return fbezeichnung1.SecureTrim();
            }
            set
            {
                this.SetPropertyValue<string>("Bezeichnung1", ref this.fbezeichnung1, value);
            }
        }
        [Persistent("bezeichnung2")]
        public string Bezeichnung2
        {
            get
            {
                return fbezeichnung2.SecureTrim();
            }
            set
            {
                this.SetPropertyValue<string>("Bezeichnung2", ref this.fbezeichnung2, value);
            }
        }
        [Persistent("bezeichnung3")]
        public string Bezeichnung3
        {
            get
            {
                return fbezeichnung3.SecureTrim();
            }
            set
            {
                    this.SetPropertyValue<string>("Bezeichnung3", ref this.fbezeichnung3, value);
            }
        }
        /// <summary>
        /// Id reads and writes the key field directly; its setter skips SetPropertyValue, so
        /// replacing the key raises no change notification.
        /// </summary>
        public override LohncodesKey Id
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }
        public sal_lohncodes(Session session) : base(session) { }

        public sal_lohncodes() : base(Session.DefaultSession) { }
    }
}
