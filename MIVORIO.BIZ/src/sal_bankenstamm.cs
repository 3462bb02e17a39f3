/*
 * Maps one sal_bankenstamm row to an XPO persistent object whose properties all write through
 * SetPropertyValue, so the owning Session tracks changes. Most string getters return the field
 * passed through SecureTrim, but filialid and ort return the raw field. bcnummer is normalised on
 * both write and read by removing leading '0' characters. The row also carries a non-nullable
 * validity window, insert audit data and an isdeleted flag kept as an ordinary column.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	public class sal_bankenstamm : XPLiteObject
	{
		private int fkey_bank;
		/// <summary>
		/// No AutoGenerate on the key, so key_bank has to be assigned by the caller before the
		/// object is saved.
		/// </summary>
		[Key]
        public int key_bank
        {
			get { return fkey_bank; }
			set { SetPropertyValue("key_bank", ref fkey_bank, value); }
        }

		private string fbcnummer;
        public string bcnummer
        {
			// A null field returns null straight away, so SecureTrim is never reached for a
			// missing value. Otherwise leading zeros are stripped again, even though the setter
			// already strips them, so the result has none however the field was filled: '00482'
			// reads as '482' and '000' reads as an empty string.
			get
            {
				if (fbcnummer == null)
					return null;

				// TrimStart runs before SecureTrim, so zeros that follow another leading character
				// are kept: ' 0012' passes TrimStart('0') unchanged.
				return fbcnummer.TrimStart('0').SecureTrim();
			}

			// The ?. operator keeps null as null, and any other value is stored with its leading
			// '0' characters removed. So '0012' is saved as '12', and two inputs that differ only
			// in leading zeros store the same text.
			set => SetPropertyValue("bcnummer", ref fbcnummer, value?.TrimStart('0'));
        }

		private string ffilialid;
        public string filialid
        {
			// Returned as stored, without SecureTrim, unlike most string properties here; ort
			// below behaves the same way.
			get { return ffilialid; }
			set { SetPropertyValue("filialid", ref ffilialid, value); }
        }

		private string fbankengruppe;
        public string bankengruppe
        {
			get { return fbankengruppe.SecureTrim(); }
			set { SetPropertyValue("bankengruppe", ref fbankengruppe, value); }
        }

		private string fsicnummer;
        public string sicnummer
        {
			get { return fsicnummer.SecureTrim(); }
			set { SetPropertyValue("sicnummer", ref fsicnummer, value); }
        }

		private string fhauptsitz;
        public string hauptsitz
        {
			get { return fhauptsitz.SecureTrim(); }
			set { SetPropertyValue("hauptsitz", ref fhauptsitz, value); }
        }

		private string fbcart;
        public string bcart
        {
			get { return fbcart.SecureTrim(); }
			set { SetPropertyValue("bcart", ref fbcart, value); }
        }

		private string fsicteilnahme;
        public string sicteilnahme
        {
			get { return fsicteilnahme.SecureTrim(); }
			set { SetPropertyValue("sicteilnahme", ref fsicteilnahme, value); }
        }

		private string feurosicteilnahme;
        public string eurosicteilnahme
        {
			get { return feurosicteilnahme.SecureTrim(); }
			set { SetPropertyValue("eurosicteilnahme", ref feurosicteilnahme, value); }
        }

		private string fsprachcode;
        public string sprachcode
        {
			get { return fsprachcode.SecureTrim(); }
			set { SetPropertyValue("sprachcode", ref fsprachcode, value); }
        }

		private string fkurzbezeichnung;
        public string kurzbezeichnung
        {
			get { return fkurzbezeichnung.SecureTrim(); }
			set { SetPropertyValue("kurzbezeichnung", ref fkurzbezeichnung, value); }
        }

		private string fBank_Institut;
        public string Bank_Institut
        {
			get { return fBank_Institut.SecureTrim(); }
			set { SetPropertyValue("Bank_Institut", ref fBank_Institut, value); }
        }

		private string fDomizil_Quartier;
        public string Domizil_Quartier
        {
			get { return fDomizil_Quartier.SecureTrim(); }
			set { SetPropertyValue("Domizil_Quartier", ref fDomizil_Quartier, value); }
        }

		private string fPostadresse;
        public string Postadresse
        {
			get { return fPostadresse.SecureTrim(); }
			set { SetPropertyValue("Postadresse", ref fPostadresse, value); }
        }

		private string fplz;
        public string plz
        {
			get { return fplz.SecureTrim(); }
			set { SetPropertyValue("plz", ref fplz, value); }
        }

		private string fort;
        public string ort
        {
			get { return fort; }
			set { SetPropertyValue("ort", ref fort, value); }
        }

		private string fisoCode;
        public string ISOCode
        {
			get { return fisoCode.SecureTrim(); }
			set { SetPropertyValue("ISOCode", ref fisoCode, value); }
        }

		private string fSwift;
        public string Swift
        {
			get { return fSwift.SecureTrim(); }
			set { SetPropertyValue("Swift", ref fSwift, value); }
        }

		/// <summary>
		/// Non-nullable DateTime, so fromdate and todate on a new object start at DateTime.MinValue
		/// until a caller assigns them, and neither end can be stored as NULL.
		/// </summary>
		private System.DateTime ffromdate;
        public System.DateTime fromdate
        {
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }

		private System.DateTime ftodate;
        public System.DateTime todate
        {
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
        }

		private System.DateTime finsertdate;
        public System.DateTime insertdate
        {
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }

		private string finsertuser;
        public string insertuser
        {
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }

		private string finsertmachine;
        public string insertmachine
        {
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }

		private bool _isDeleted;
        /// <summary>
        /// Persisted as a plain column; XPLiteObject adds no deferred deletion, so setting it
        /// leaves the row in place and reads still return it unless they filter on this column.
        /// </summary>
        public bool isdeleted
        {
			get { return _isDeleted; }
			set { SetPropertyValue("isdeleted", ref _isDeleted, value); }
        }

        public sal_bankenstamm(Session session)
			: base(session) { }
		/// <summary>
		/// Falls back to the static Session.DefaultSession; objects created this way cannot be
		/// combined with objects held by another Session.
		/// </summary>
		public sal_bankenstamm() 
			: base(Session.DefaultSession) { }

		/// <summary>
		/// Runs only for newly created objects, not for loaded ones, so nothing here affects rows
		/// read back from the database.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction ();
		}
	}
}
