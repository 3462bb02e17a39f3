/*
 * Persists one row of an individual table as an XPO lite object keyed by the referenced
 * sal_individualtabellen and a row number, both supplied by the caller. Each row stores a
 * vonwert/biswert range, a vondatum/bisdatum range, a value, two short text values, a comment, a
 * validity range and insert audit fields. The non-persistent properties at the end re-expose these
 * columns under other names and read and write the same backing fields. Either name therefore sees
 * the same data, and XPO maps only the original properties to columns.
 */
using System;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{

	public struct FirmaindividualtabellenKey
	{
		[Persistent("fk_individual")]
		public sal_individualtabellen fk_individual;
		[Persistent("zeile")]
		public int zeile;

		/// <summary>
		/// The constructor stores both values as given; it does not check the table reference here.
		/// </summary>
		public FirmaindividualtabellenKey(sal_individualtabellen fk_individual, int zeile)
		{
			this.fk_individual = fk_individual;
			this.zeile = zeile;
		}
	}

	public class sal_firmaindividualtabellen : XPLiteObject
	{
		[Key(AutoGenerate = false)]
		[Persistent]
		public FirmaindividualtabellenKey key;

		/// <summary>
		/// vonwert and biswert bound a numeric range. Both are nullable, so a row can leave either
		/// end open as null.
		/// </summary>
		private double? fvonwert;
		public double? vonwert
		{
			get { return fvonwert; }
			set { SetPropertyValue("vonwert", ref fvonwert, value); }
		}

		private double? fbiswert;
		public double? biswert
		{
			get { return fbiswert; }
			set { SetPropertyValue("biswert", ref fbiswert, value); }
		}

		private DateTime? fvondatum;
		public DateTime? vondatum
		{
			get { return fvondatum; }
			set { SetPropertyValue("vondatum", ref fvondatum, value); }
		}

		private DateTime? fbisdatum;
		public DateTime? bisdatum
		{
			get { return fbisdatum; }
			set { SetPropertyValue("bisdatum", ref fbisdatum, value); }
		}

		private double? fwert;
		public double? wert
		{
			get { return fwert; }
			set { SetPropertyValue("wert", ref fwert, value); }
		}

		/// <summary>
		/// Size(30) sets the column length for each extra text value, and Size(100) below does the
		/// same for kommentar. Their getters return the value passed through SecureTrim.
		/// </summary>
		[Size(30)]
		private string fzusatzwert1;
		public string zusatzwert1
		{
			get { return fzusatzwert1.SecureTrim(); }
			set { SetPropertyValue("zusatzwert1", ref fzusatzwert1, value); }
		}

		[Size(30)]
		private string fzusatzwert2;
		public string zusatzwert2
		{
			get { return fzusatzwert2.SecureTrim(); }
			set { SetPropertyValue("zusatzwert2", ref fzusatzwert2, value); }
		}

		[Size(100)]
		private string fkommentar;
		public string kommentar
		{
			get { return fkommentar.SecureTrim(); }
			set { SetPropertyValue("kommentar", ref fkommentar, value); }
		}

		/// <summary>
		/// fromdate/todate is the row's validity range, kept apart from the vondatum/bisdatum pair
		/// above.
		/// </summary>
		private DateTime? ffromdate;
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}

		private DateTime? ftodate;
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}

		private DateTime? finsertdate;
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}

		[Size(10)]
		private string finsertuser;
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}

		[Size(32)]
		private string finsertmachine;
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}


		/// <summary>
		/// The names the payroll formula ITAB and the ITABVON/BIS/VAL lookups use for this row: the
		/// table's name, the selection value (vonwert), the two text keys (karenzwert = zusatzwert2,
		/// zusatzfeld1 = zusatzwert1) and the validity dates (voncode/biscode = vondatum/bisdatum).
		/// Each reads and writes the column it names.
		/// </summary>
		[NonPersistent]
		public string bezeichnung => key.fk_individual?.bezeichnung;
		/// <summary>
		/// The alias setters call the original property setters, so XPO records a change to
		/// auswahlwert as a change to vonwert, and the object is marked modified in the usual way.
		/// </summary>
		[NonPersistent]
		public double? auswahlwert { get => vonwert; set => vonwert = value; }
		[NonPersistent]
		public string karenzwert { get => zusatzwert2; set => zusatzwert2 = value; }
		[NonPersistent]
		public string zusatzfeld1 { get => zusatzwert1; set => zusatzwert1 = value; }
		[NonPersistent]
		public DateTime? voncode { get => vondatum; set => vondatum = value; }
		[NonPersistent]
		public DateTime? biscode { get => bisdatum; set => bisdatum = value; }

		/// <summary>
		/// Use the session overload to place the row in a specific session; the other constructor
		/// uses XPO's default session.
		/// </summary>
		public sal_firmaindividualtabellen(Session session) : base(session) { }
        public sal_firmaindividualtabellen() : base(DefaultSession) { }
    }
}
