/*
 * Persists a company entry keyed by fk_versicherung and codenummer as a BaseMDO. It holds four
 * numbered Bezeichnung and Kommentar variants for the I18n interfaces, a value, validity and
 * insert audit fields, a PG text and an Archived flag. Id forwards to the key field, so base-class
 * code and XPO use one key. Ending an edit saves the object at once when XPO's AutoSaveOnEndEdit
 * is on, the class is persistent and the static AutoCommit switch is true. That switch is shared,
 * so SetAutoCommit on one instance changes the behaviour of every instance in the process.
 */
using System;
using Commons;
using Commons.API.i18n;
using DevExpress.Utils;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    public struct FirmaversicherungenKey
    {
		[Persistent("fk_versicherung")]
		public int fk_versicherung;
		[Persistent("codenummer")]
		public int codenummer;

		public FirmaversicherungenKey(int key, int codenummer)
		{
			Guard.ArgumentNotNull(key, "key");

			this.fk_versicherung = key;
			this.codenummer = codenummer;
		}

		/// <summary>
		/// For example, fk_versicherung 5 and codenummer 12 give "FirmaversicherungenKey[key:'5',
		/// codeNr:'12']".
		/// </summary>
		public override string ToString()
		{
			return string.Format("FirmaversicherungenKey[key:'{0}', codeNr:'{1}']", fk_versicherung, codenummer);
		}
    }

    public class sal_firmaversicherungen : BaseMDO<FirmaversicherungenKey>, IAutoCommittable, I18nBezeichnung, I18nKommentar
	{
		[Key(AutoGenerate = false)]
		[Persistent]
		public FirmaversicherungenKey key;

		/// <summary>
		/// XPO links this reference to the other end by the association name, so that name must
		/// match on both sides.
		/// </summary>
		[Association("sal_versicherungenHist-sal_firmaversicherungen")]
		public sal_versicherungenHist fk_versicherungenHist { get; set; }

		/// <summary>
		/// Reading and writing Id goes straight to the key field, so both always hold the same
		/// value.
		/// </summary>
		public override FirmaversicherungenKey Id
		{
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// This flag is static and defaults to true, so auto-saving on end edit is on for every
		/// instance until code turns it off.
		/// </summary>
		public static bool AutoCommit { get; set; } = true;

		/// <summary>
		/// The checks run in order. The global XPO flag and the persistence of the class come
		/// first, then the per-class AutoCommit switch. Only when all three pass does Save write
		/// the object.
		/// </summary>
		protected override void DoEndEditAction()
		{
			if (!XPBaseObject.AutoSaveOnEndEdit || !ClassInfo.IsPersistent)
				return;

			if (!IsAutoCommit())
				return;

			Save();
		}

		/// <summary>
		/// Both methods read or write the static flag, so calling them on any instance affects all
		/// instances.
		/// </summary>
		public bool IsAutoCommit()
		{
			return AutoCommit;
		}

		public void SetAutoCommit(bool autocommit)
		{
			AutoCommit = autocommit;
		}

		private string _bezeichnung0;
		/// <summary>
		/// DbType sets the exact column type, here varchar(50) for each Bezeichnung variant. The
		/// Kommentar variants below carry no DbType or Size and get XPO's default string column
		/// size.
		/// </summary>
		[DbType("varchar(50)")]
		public string Bezeichnung0
		{
			get{ return _bezeichnung0.SecureTrim(); }
			set{ SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value); }
		}
		
		private string _bezeichnung1;
		[DbType("varchar(50)")]
		public string Bezeichnung1
		{
			get{ return _bezeichnung1.SecureTrim(); }
			set{ SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value); }
		}
		
		private string _bezeichnung2;
		[DbType("varchar(50)")]
		public string Bezeichnung2
		{
			get{ return _bezeichnung2.SecureTrim(); }
			set{ SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value); }
		}
		
		private string _bezeichnung3;
		[DbType("varchar(50)")]
		public string Bezeichnung3
		{
			get{ return _bezeichnung3.SecureTrim(); }
			set{ SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value); }
		}
		
		private string _kommentar0;
		public string Kommentar0
		{
			get{ return _kommentar0.SecureTrim(); }
			set{ SetPropertyValue("Kommentar0", ref _kommentar0, value); }
		}
		
		private string _kommentar1;
		public string Kommentar1
		{
			get{ return _kommentar1.SecureTrim(); }
			set{ SetPropertyValue("Kommentar1", ref _kommentar1, value); }
		}
		
		private string _kommentar2;
		public string Kommentar2
		{
			get{ return _kommentar2.SecureTrim(); }
			set{ SetPropertyValue("Kommentar2", ref _kommentar2, value); }
		}
		
		private string _kommentar3;
		public string Kommentar3
		{
			get{ return _kommentar3.SecureTrim(); }
			set{ SetPropertyValue("Kommentar3", ref _kommentar3, value); }
		}
		
		/// <summary>
		/// Unlike most values in these classes, wert is a non-nullable double, so an unset value
		/// reads as 0.
		/// </summary>
		private double fwert;
		public double wert
		{
			get{ return fwert; }
			set{ SetPropertyValue("wert", ref fwert, value); }
		}
		
		private DateTime? ffromdate;
		public DateTime? fromdate
		{
			get{ return ffromdate; }
			set{ SetPropertyValue("fromdate", ref ffromdate, value); }
		}
		
		private DateTime? ftodate;
		public DateTime? todate
		{
			get{ return ftodate; }
			set{ SetPropertyValue("todate", ref ftodate, value); }
		}
		
		private DateTime? finsertdate;
		public DateTime? insertdate
		{
			get{ return finsertdate; }
			set{ SetPropertyValue("insertdate", ref finsertdate, value); }
		}

		[Size(10)]
		private string finsertuser;
		public string insertuser
		{
			get{ return finsertuser.SecureTrim(); }
			set{ SetPropertyValue("insertuser", ref finsertuser, value); }
		}

		[Size(32)]
		private string finsertmachine;
		public string insertmachine
		{
			get{ return finsertmachine.SecureTrim(); }
			set{ SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		
		private string fPG;
		/// <summary>
		/// PG is stored as varchar(MAX), so its length is not bounded by the column type.
		/// </summary>
		[DbType("varchar(MAX)")]
		public string PG
		{
			get{ return fPG.SecureTrim(); }
			set{ SetPropertyValue("PG", ref fPG, value); }
		}
		
		/// <summary>
		/// Archived uses nameof for the property name passed to SetPropertyValue, so a rename stays
		/// consistent.
		/// </summary>
		private bool _archived;

		public bool Archived
		{
			get => _archived;
			set => SetPropertyValue(nameof(Archived), ref _archived, value);
		}

		public sal_firmaversicherungen(Session session) : base(session) {}
        public sal_firmaversicherungen() : base(DefaultSession) {}

        /// <summary>
        /// For example, codenummer 12, fk_versicherung 5, Bezeichnung0 "X" and wert 1.5 give
        /// "sal_firmaversicherungen[ codenummer:'12', vers:5, bezeichnung:'X', wert:'1.5']". wert
        /// is formatted with the current culture, so the decimal separator can differ.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "sal_firmaversicherungen[ codenummer:'{0}', vers:{1}, bezeichnung:'{2}', wert:'{3}']",
                key.codenummer, key.fk_versicherung, Bezeichnung0, wert);
        }
    }
}
