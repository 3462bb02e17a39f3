/*
 * Maps one XPO row that ties an employee (sal_mitarbeiter) and a payroll run (sal_firmaLohnlaeufe)
 * to a code text, a place (sal_ortschaften) and a branch (sal_qstfiliale). The same row holds a
 * child count, a special-case number, an optional canton key, an optional day count, place of
 * birth, tax ID and a cross-border date. Id forwards to Key_mitarbQst. Most setters use
 * SetPropertyValue, but fk_qstort and FK_Filiale store their field by hand and call OnChanged
 * themselves.
 */
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using System;
using Commons;

namespace MIVORIO.BIZ
{
	public class sal_mitarbQstCodeHist : BaseMDO<int>
    {
		#region private

		private int fKey_mitarbQst;
		
		private bool fNebenerwerb;
		
		private bool _nachzahlungAlsKorr;
		
		private int _fk_qst;

		private int? _chTage;
		
		private sal_firmaLohnlaeufe ffk_lohnlauf;
		
		private sal_mitarbeiter fFK_Mitarbeiter;
		
		private sal_ortschaften ffk_qstort;
		
		private string fQstCode;
		
		private int fKinder;
		
		private int fSonderfall;
		
		private int? ffk_kanton;
		
		private sal_qstfiliale _ffkFiliale;

		private string _placeOfBirth;
		
		private string _taxID;
		
		private DateTime? _crossborderValidAsOf;

		#endregion

		/// <summary>
		/// Forwards to Key_mitarbQst, so writing Id goes through SetPropertyValue and raises the
		/// same change notification.
		/// </summary>
		public override int Id
		{
			get { return Key_mitarbQst; }
			set { Key_mitarbQst = value; }
		}

		#region public

		[Key(true)]
		public int Key_mitarbQst
		{
		    get
		    {
		        return this.fKey_mitarbQst;
		    }
			set
			{
				SetPropertyValue(nameof(this.Key_mitarbQst), ref this.fKey_mitarbQst, value);
			}
		}
		
	
		
		public bool Nebenerwerb
		{
			get
			{
				return this.fNebenerwerb;
			}
			set
			{
				SetPropertyValue(nameof(this.Nebenerwerb), ref this.fNebenerwerb, value);
			}
		}
		
	
		
		public bool NachzahlungAlsKorr
		{
			get
			{
				return this._nachzahlungAlsKorr;
			}
			set
			{
				SetPropertyValue(nameof(this.NachzahlungAlsKorr), ref this._nachzahlungAlsKorr, value);
			}
		}
		
	
		
		/// <summary>
		/// A plain int key rather than an XPO reference, so no related object is loaded through it.
		/// </summary>
		public int FK_qst
		{
			get
			{
				return this._fk_qst;
			}
			set
			{
				SetPropertyValue(nameof(this.FK_qst), ref this._fk_qst, value);
			}
		}
		
	
		
		/// <summary>
		/// Nullable, so null and 0 days are distinct stored states.
		/// </summary>
		public int? CHTage
		{
			get
			{
				return this._chTage;
			}
			set
			{
				SetPropertyValue(nameof(this.CHTage), ref this._chTage, value);
			}
		}
		
	
		
		public sal_firmaLohnlaeufe fk_lohnlauf
		{
			get
			{
				return this.ffk_lohnlauf;
			}
			set
			{
				SetPropertyValue(nameof(this.fk_lohnlauf), ref this.ffk_lohnlauf, value);
			}
		}
		
	
		
		public sal_mitarbeiter FK_Mitarbeiter
		{
			get
			{
				return this.fFK_Mitarbeiter;
			}
			set
			{
				SetPropertyValue(nameof(this.FK_Mitarbeiter), ref this.fFK_Mitarbeiter, value);
			}
		}
		
	
		
		/// <summary>
		/// Assigning the very same instance returns early. Any other instance, or null replacing an
		/// object, is stored and reported to XPO through OnChanged with the old and new value. The
		/// comparison is by identity only, so two separate objects for the same row still count as
		/// a change.
		/// </summary>
		public sal_ortschaften fk_qstort
		{
			get
			{
				return this.ffk_qstort;
			}
			set
			{
                var old = this.ffk_qstort;
                if (ReferenceEquals(old, value)) return;

                this.ffk_qstort = value;
                this.OnChanged(nameof(this.fk_qstort), old, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string QstCode
		{
			get
			{
				return fQstCode.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.QstCode), ref this.fQstCode, value);
			}
		}
		
	
		
		public int Kinder
		{
			get
			{
				return this.fKinder;
			}
			set
			{
				SetPropertyValue(nameof(this.Kinder), ref this.fKinder, value);
			}
		}
		
	
		
		public int Sonderfall
		{
			get
			{
				return this.fSonderfall;
			}
			set
			{
				SetPropertyValue(nameof(this.Sonderfall), ref this.fSonderfall, value);
			}
		}
		
	
		
		/// <summary>
		/// Kept as a nullable int key, not as a reference, so null means no canton was set.
		/// </summary>
		public int? fk_kanton
		{
			get
			{
				return this.ffk_kanton;
			}
			set
			{
				SetPropertyValue(nameof(this.fk_kanton), ref this.ffk_kanton, value);
			}
		}
		
	
		
		/// <summary>
		/// Uses the same hand-written identity check and OnChanged call as fk_qstort; a change to
		/// one pattern likely belongs in both.
		/// </summary>
		public sal_qstfiliale FK_Filiale
		{
			get
			{
				return this._ffkFiliale;
			}
			set
			{
                var old = this._ffkFiliale;
                if (ReferenceEquals(old, value)) return;

                this._ffkFiliale = value;
                this.OnChanged(nameof(this.FK_Filiale), old, value);
			}
		}
		
	
		
		[DbType("varchar(100)")]
		public string PlaceOfBirth
		{
			get
			{
				return _placeOfBirth.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.PlaceOfBirth), ref this._placeOfBirth, value);
			}
		}
		
	
		
		[DbType("varchar(200)")]
		public string TaxID
		{
			get
			{
				return _taxID.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.TaxID), ref this._taxID, value);
			}
		}
		
	
		
		/// <summary>
		/// Declared as a datetime column and nullable, so an absent date is stored as null.
		/// </summary>
		[DbType("datetime")]
		public DateTime? CrossborderValidAsOf
		{
			get
			{
				return this._crossborderValidAsOf;
			}
			set
			{
				SetPropertyValue(nameof(this.CrossborderValidAsOf), ref this._crossborderValidAsOf, value);
			}
		}

		#endregion

		#region con

		public sal_mitarbQstCodeHist(Session session) : base(session)
		{
		}

        /// <summary>
        /// Binds to XPO's Session.DefaultSession when no session is passed.
        /// </summary>
        public sal_mitarbQstCodeHist() : base(Session.DefaultSession)
		{
		}

		#endregion
    }
}
