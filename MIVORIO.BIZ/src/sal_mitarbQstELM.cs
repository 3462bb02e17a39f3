/*
 * Maps one XPO row recording a change entry for an employee and a payroll run. The row holds
 * numeric type and reason codes with separate text forms, a canton text, a valid-from date and an
 * optional place key. It also holds a stored timestamp and a sent flag. Id forwards to
 * Key_mitarbQst, and every setter uses SetPropertyValue; only Typ alters its input before storing
 * it.
 */
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using System;

namespace MIVORIO.BIZ
{
    public class sal_mitarbQstELM : BaseMDO<int>
    {
		#region private

		private int fKey_mitarbQst;
		
		private sal_firmaLohnlaeufe ffk_lohnlauf;
		
		private sal_mitarbeiter fFK_Mitarbeiter;
		
		private int? iTyp;
		
		private int? iGrund;
		
		private string fKanton;
		
		private DateTime fGueltig_ab;
		
		/// <summary>
		/// A plain nullable int here, whereas sal_mitarbQstCodeHist keeps fk_qstort as a
		/// sal_ortschaften reference.
		/// </summary>
		private int? ffk_qstort;
		
		private DateTime fNow;
		
		private bool fGesendet;
		
		private string sMutationsTyp;
		
		private string sMutationsGrund;

		#endregion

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
		
	
		
		public int? Typ
		{
			get
			{
				return this.iTyp;
			}
			set
			{
				// A null assignment is stored as -1, so after Typ = null the getter returns -1.
				// The field is null only while nothing has been assigned through this setter.
				// Grund has no such substitution and keeps null.
				SetPropertyValue(nameof(this.Typ), ref this.iTyp, value ?? -1);
			}
		}
		
	
		
		public int? Grund
		{
			get
			{
				return this.iGrund;
			}
			set
			{
				SetPropertyValue(nameof(this.Grund), ref this.iGrund, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Kanton
		{
			get
			{
				return fKanton.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Kanton), ref this.fKanton, value);
			}
		}
		
	
		
		[DbType("datetime NOT")]
		public DateTime Gueltig_ab
		{
			get
			{
				return this.fGueltig_ab;
			}
			set
			{
				SetPropertyValue(nameof(this.Gueltig_ab), ref this.fGueltig_ab, value);
			}
		}
		
	
		
		public int? fk_qstort
		{
			get
			{
				return this.ffk_qstort;
			}
			set
			{
				SetPropertyValue(nameof(this.fk_qstort), ref this.ffk_qstort, value);
			}
		}
		
	
		
		/// <summary>
		/// A stored column, not the clock: the getter returns whatever was last assigned or loaded,
		/// never the current time.
		/// </summary>
		public DateTime Now
		{
			get
			{
				return this.fNow;
			}
			set
			{
				SetPropertyValue(nameof(this.Now), ref this.fNow, value);
			}
		}
		
	
		
		public bool Gesendet
		{
			get
			{
				return this.fGesendet;
			}
			set
			{
				SetPropertyValue(nameof(this.Gesendet), ref this.fGesendet, value);
			}
		}
		
	
		
		/// <summary>
		/// Independent of Typ; setting either one leaves the other unchanged.
		/// </summary>
		public string MutationsTyp
		{
			get
			{
				return sMutationsTyp.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.MutationsTyp), ref this.sMutationsTyp, value);
			}
		}
		
	
		
		public string MutationsGrund
		{
			get
			{
				return sMutationsGrund.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.MutationsGrund), ref this.sMutationsGrund, value);
			}
		}

		#endregion

		#region con

		public sal_mitarbQstELM(Session session) : base(session)
		{
		}

        /// <summary>
        /// Binds to XPO's Session.DefaultSession when no session is passed.
        /// </summary>
        public sal_mitarbQstELM() : base(Session.DefaultSession)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

		#endregion
    }
}
