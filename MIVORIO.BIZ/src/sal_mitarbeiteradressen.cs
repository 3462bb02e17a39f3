/*
 * Persists one address of an employee through XPO, keyed by employee and address number. A row
 * holds street, house number, phones, a place reference, type and flag numbers, sort order,
 * validity range and insert audit values. Most setters use SetPropertyValue, but fk_plzort
 * compares, assigns and calls OnChanged by hand. Only HouseNr and strasse are trimmed on read;
 * every other string comes back exactly as stored.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Compound key of an employee reference plus an address number, assigned unchecked by the
	/// constructor; for example, (ma, 2) and (ma, 3) name two different rows of the same employee.
	/// </summary>
	public struct MitarbeiteradressenKey
	{
		[Persistent( "fk_mitarbeiter" )]
		public sal_mitarbeiter fk_mitarbeiter;
		[Persistent( "adressnr" )]
		public int adressnr;

		public MitarbeiteradressenKey(sal_mitarbeiter ma, int nr)
		{
			fk_mitarbeiter = ma;
			adressnr = nr;
		}
	}

	public class sal_mitarbeiteradressen : XPLiteObject
	{
		/// <summary>
		/// Key(false): XPO does not generate key values, so the caller sets key before the first
		/// save.
		/// </summary>
		[Key( false )]
		[Persistent()]
		public MitarbeiteradressenKey key;
		private string fzusatzbezeichnung = default;
		
		private string _houseNr = default;
		
		private string fstrasse = default;
		
		private string ftelefon1 = default;
		
		private string ftelefon2 = default;

		private sal_ortschaften ffk_plzort = default;
		
		private System.Nullable<int> ffk_adresstyp = default;

		private int flohnblattadresse = default;
		
		private System.Nullable<int> fqstadresse = default;

		private int fsortorder = default;

		private System.Nullable<System.DateTime> ffromdate = default;

		private System.Nullable<System.DateTime> ftodate = default;

		private System.Nullable<DateTime> finsertdate = default;

		private string finsertuser = default;

		private string finsertmachine = default;

		public string zusatzbezeichnung
		{
			get
			{
				return fzusatzbezeichnung;
			}
			set
			{
				SetPropertyValue<string>("zusatzbezeichnung", ref fzusatzbezeichnung, value);
			}
		}
		
		/// <summary>
		/// Stored raw and returned through SecureTrim, like strasse and unlike telefon1, telefon2
		/// and zusatzbezeichnung.
		/// </summary>
		public string HouseNr
		{
			get
			{
				return _houseNr.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("HouseNr", ref _houseNr, value);
			}
		}

		
		public string strasse
		{
			get
			{
				return fstrasse.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("strasse", ref fstrasse, value);
			}
		}

		
		public string telefon1
		{
			get
			{
				return ftelefon1;
			}
			set
			{
				SetPropertyValue<string>("telefon1", ref ftelefon1, value);
			}
		}
		
		public string telefon2
		{
			get
			{
				return ftelefon2;
			}
			set
			{
				SetPropertyValue<string>("telefon2", ref ftelefon2, value);
			}
		}
		
		public sal_ortschaften fk_plzort
		{
			get
			{
				return ffk_plzort;
			}
			// Hand-written setter: when value == the current reference nothing happens; otherwise
			// the field is replaced and OnChanged receives the old and new place, so XPO marks the
			// object changed.
			set
			{
				// The old value is captured before the assignment because OnChanged still needs it
				// after ffk_plzort is overwritten.
				sal_ortschaften sOrtschaften = ffk_plzort;
				if (sOrtschaften == value)
					return;
				ffk_plzort = value;
				OnChanged("fk_plzort", sOrtschaften, value);
			}
		}
		
		public System.Nullable<int> fk_adresstyp
		{
			get
			{
				return ffk_adresstyp;
			}
			set
			{
				SetPropertyValue<System.Nullable<int>>("fk_adresstyp", ref ffk_adresstyp, value);
			}
		}
		
		public int lohnblattadresse
		{
			get
			{
				return flohnblattadresse;
			}
			set
			{
				SetPropertyValue<int>("lohnblattadresse", ref flohnblattadresse, value);
			}
		}
		
		public System.Nullable<int> qstadresse
		{
			get
			{
				return fqstadresse;
			}
			set
			{
				SetPropertyValue<System.Nullable<int>>("qstadresse", ref fqstadresse, value);
			}
		}
		
		/// <summary>
		/// Plain int that defaults to 0; nothing here keeps sort orders unique across one
		/// employee's addresses.
		/// </summary>
		public int sortorder
		{
			get
			{
				return fsortorder;
			}
			set
			{
				SetPropertyValue<int>("sortorder", ref fsortorder, value);
			}
		}
		
		public System.Nullable<System.DateTime> fromdate
		{
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("fromdate", ref ffromdate, value);
			}
		}
		
		public System.Nullable<System.DateTime> todate
		{
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("todate", ref ftodate, value);
			}
		}
		
		public System.Nullable<DateTime> insertdate
		{
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<DateTime>>("insertdate", ref finsertdate, value);
			}
		}
		
		public string insertuser
		{
			get
			{
				return finsertuser;
			}
			set
			{
				SetPropertyValue<string>("insertuser", ref finsertuser, value);
			}
		}
		
		public string insertmachine
		{
			get
			{
				return finsertmachine;
			}
			set
			{
				SetPropertyValue<string>("insertmachine", ref finsertmachine, value);
			}
		}

		public sal_mitarbeiteradressen( Session session ) : base( session ) { }

		/// <summary>
		/// The parameterless form binds to Session.DefaultSession.
		/// </summary>
		public sal_mitarbeiteradressen() : base( DevExpress.Xpo.Session.DefaultSession ) { }

		/// <summary>
		/// Called by XPO only for new objects; no extra defaults are set.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
