/*
 * Maps one XPO row of a rate entry: a code, a description, an account text, inclusive and
 * Vorsteuer flags, a rate and a quota as doubles, and a deleted flag. It derives from
 * XPLiteObject, so Key_mwst is the only key and there is no Id override. String getters return
 * their fields through SecureTrim, and every setter uses SetPropertyValue.
 */
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_mwst : XPLiteObject
    {
		#region private

		private int fKey_mwst;
		
		private string fCode;
		
		private string fBeschreibung;
		
		private string fKonto;
		
		private bool fInklusive;
		
		private bool fVorsteuer;
		
		private double fSatz;

        private double fQuote;
		
		private bool _deleted;

		#endregion

		#region public

		[Key(true)]
		public int Key_mwst
		{
		    get
		    {
		        return this.fKey_mwst;
		    }
			set
			{
				SetPropertyValue(nameof(this.Key_mwst), ref this.fKey_mwst, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Code
		{
			get
			{
				return fCode.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Code), ref this.fCode, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Beschreibung
		{
			get
			{
				return fBeschreibung.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Beschreibung), ref this.fBeschreibung, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Konto
		{
			get
			{
				return fKonto.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Konto), ref this.fKonto, value);
			}
		}
		
	
		
		public bool Inklusive
		{
			get
			{
				return this.fInklusive;
			}
			set
			{
				SetPropertyValue(nameof(this.Inklusive), ref this.fInklusive, value);
			}
		}
		
	
		
		public bool Vorsteuer
		{
			get
			{
				return this.fVorsteuer;
			}
			set
			{
				SetPropertyValue(nameof(this.Vorsteuer), ref this.fVorsteuer, value);
			}
		}
		
	
		
		/// <summary>
		/// Stored exactly as given; this class applies no range check or scaling.
		/// </summary>
		public double Satz
		{
			get
			{
				return this.fSatz;
			}
			set
			{
				SetPropertyValue(nameof(this.Satz), ref this.fSatz, value);
			}
		}

        public double Quote
        {
            get
            {
                return this.fQuote;
            }
            set
            {
                SetPropertyValue(nameof(this.Quote), ref this.fQuote, value);
            }
        }
		
		/// <summary>
		/// Only a stored flag: setting it to true keeps the row in the table, and this class does
		/// no filtering on it.
		/// </summary>
		public bool deleted
		{
			get
			{
				return this._deleted;
			}
			set
			{
				SetPropertyValue(nameof(this.deleted), ref this._deleted, value);
			}
		}

		#endregion

		#region con

		public sal_mwst(Session session) : base(session)
		{
		}

		/// <summary>
		/// Binds to XPO's Session.DefaultSession when no session is passed.
		/// </summary>
		public sal_mwst() : base(Session.DefaultSession)
		{
		}

		#endregion
    }
}
