/*
 * Maps one XPO row describing a correction for an employee. It links the payroll run the
 * correction is booked in (fk_lohnlauf) and the run it concerns (fk_betrifftlohnlauf). It stores
 * old and new values for QST code, Psatz, Lohn, Abzug and Kinder, together with a comment, a
 * canton key, a correction type, a wage type and two flags. It derives from XPLiteObject with
 * Key_mitarbQst as its key. Each Old/New pair is just two stored columns: nothing here computes a
 * difference or checks that they agree.
 */
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_mitarbQstKorr : XPLiteObject
    {
		#region private

		private int fKey_mitarbQst;
		
		private sal_firmaLohnlaeufe ffk_lohnlauf;
		
		/// <summary>
		/// A second, separate reference to sal_firmaLohnlaeufe. It may point at the same run as
		/// fk_lohnlauf or a different one, and this class requires neither to be set.
		/// </summary>
		private sal_firmaLohnlaeufe ffk_betrifftlohnlauf;
		
		private sal_mitarbeiter fFK_Mitarbeiter;
		
		private string sKommentar;
		
		/// <summary>
		/// The new code has no suffix while its counterpart is QSTCodeOld; the same pairing applies
		/// to the other Old/New fields.
		/// </summary>
		private string fQSTCode;
		
		private string fQSTCodeOld;
		
		private double fQSTPsatzOld;
		
		private double fQSTPsatzNew;
		
		private double fQSTLohnOld;
		
		private double fQSTLohnNew;
		
		private double fQSTAbzugNew;
		
		/// <summary>
		/// Old and new amounts are separate columns. For example, QSTAbzugOld 120 and QSTAbzugNew
		/// 150 simply store both numbers, and the difference of 30 is left to callers.
		/// </summary>
		private double fQSTAbzugOld;
		
		private bool fAbgerechnet;
		
		private bool fVonKSTV;
		
		private int? ffk_kanton;

        private int? _korrekturTyp;
		
		/// <summary>
		/// Nullable, unlike sal_mitarbQstCodeHist.Kinder, so null (no value recorded) is distinct
		/// from 0 children.
		/// </summary>
		private int? _kinderOld;
		
		private int? _kinderNew;
		
		private int? _qstLohnTyp;

		#endregion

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
		
	
		
		public sal_firmaLohnlaeufe fk_betrifftlohnlauf
		{
			get
			{
				return this.ffk_betrifftlohnlauf;
			}
			set
			{
				SetPropertyValue(nameof(this.fk_betrifftlohnlauf), ref this.ffk_betrifftlohnlauf, value);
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
		/// Limited to varchar(1000), shorter than the varchar(MAX) code columns.
		/// </summary>
		[DbType("varchar(1000)")]
		public string Kommentar
		{
			get
			{
				return sKommentar.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Kommentar), ref this.sKommentar, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string QSTCode
		{
			get
			{
				return fQSTCode.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.QSTCode), ref this.fQSTCode, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string QSTCodeOld
		{
			get
			{
				return fQSTCodeOld.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.QSTCodeOld), ref this.fQSTCodeOld, value);
			}
		}
		
	
		
		public double QSTPsatzOld
		{
			get
			{
				return this.fQSTPsatzOld;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTPsatzOld), ref this.fQSTPsatzOld, value);
			}
		}
		
	
		
		public double QSTPsatzNew
		{
			get
			{
				return this.fQSTPsatzNew;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTPsatzNew), ref this.fQSTPsatzNew, value);
			}
		}
		
	
		
		public double QSTLohnOld
		{
			get
			{
				return this.fQSTLohnOld;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTLohnOld), ref this.fQSTLohnOld, value);
			}
		}
		
	
		
		public double QSTLohnNew
		{
			get
			{
				return this.fQSTLohnNew;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTLohnNew), ref this.fQSTLohnNew, value);
			}
		}
		
	
		
		public double QSTAbzugNew
		{
			get
			{
				return this.fQSTAbzugNew;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTAbzugNew), ref this.fQSTAbzugNew, value);
			}
		}
		
	
		
		public double QSTAbzugOld
		{
			get
			{
				return this.fQSTAbzugOld;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTAbzugOld), ref this.fQSTAbzugOld, value);
			}
		}
		
	
		
		/// <summary>
		/// A plain stored flag; this class never sets it on its own.
		/// </summary>
		public bool Abgerechnet
		{
			get
			{
				return this.fAbgerechnet;
			}
			set
			{
				SetPropertyValue(nameof(this.Abgerechnet), ref this.fAbgerechnet, value);
			}
		}
		
	
		
		public bool VonKSTV
		{
			get
			{
				return this.fVonKSTV;
			}
			set
			{
				SetPropertyValue(nameof(this.VonKSTV), ref this.fVonKSTV, value);
			}
		}
		
	
		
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

        public int? KorrekturTyp
        {
            get
            {
                return _korrekturTyp;
            }
            set
            {
                SetPropertyValue(nameof(KorrekturTyp), ref _korrekturTyp, value);
            }
        }
		
	
		
		public int? KinderOld
		{
			get
			{
				return this._kinderOld;
			}
			set
			{
				SetPropertyValue(nameof(this.KinderOld), ref this._kinderOld, value);
			}
		}
		
	
		
		public int? KinderNew
		{
			get
			{
				return this._kinderNew;
			}
			set
			{
				SetPropertyValue(nameof(this.KinderNew), ref this._kinderNew, value);
			}
		}
		
	
		
		public int? QSTLohnTyp
		{
			get
			{
				return this._qstLohnTyp;
			}
			set
			{
				SetPropertyValue(nameof(this.QSTLohnTyp), ref this._qstLohnTyp, value);
			}
		}

		#endregion

		#region con

		public sal_mitarbQstKorr(Session session) : base(session)
		{
		}

		/// <summary>
		/// Binds to XPO's Session.DefaultSession when no session is passed.
		/// </summary>
		public sal_mitarbQstKorr() : base(Session.DefaultSession)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

		#endregion
    }
}
