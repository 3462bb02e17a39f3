/*
 * Persists one sal_firma row through DevExpress XPO as an XPLiteObject, so the row has no
 * optimistic-locking column and a delete removes it outright instead of marking it deleted. Scalar
 * setters go through SetPropertyValue, which assigns the value and raises a change notification
 * only when the new value differs from the stored one. The four reference setters make that
 * comparison themselves before calling OnChanged. Every string getter passes its field through
 * SecureTrim, while setters store the value as given, so trimming happens on read only. The row
 * links to a locality, two departments and another sal_firma, and holds address, contact, audit,
 * validity and four-language remark data.
 */
using System;
using System.Data;
using DevExpress.Xpo;
using Commons;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_firma
	///</summary>
	public class sal_firma : XPLiteObject
	{
		#region Fields
		
		private int fkey_firma;
		private string fbezeichnung;
		private string fzusatzbezeichnung1;
		private string fkuerzel;
		private string fzusatzbezeichnung2;
		private string fstrasse;
		private string ftelefon1;
		private string ftelefon2;
		private string ffax;
		private string femail;
		/// <summary>
		/// Reference fields are stored by XPO as a link to the referenced object's key, not as a
		/// copy of its data.
		/// </summary>
		private sal_ortschaften ffk_plzortnr;
		private string flohnverantname;
		private string flohnverantvorname;
		private string flohnveranttelefon;
		private sal_abteilungen ffk_lohnverantabteilung;
		private string ferfasstvon;
		/// <summary>
		/// Nullable DateTime fields map to nullable columns, so an unset audit or validity date
		/// stays null rather than DateTime.MinValue.
		/// </summary>
		private DateTime? ferfasstam;
		private string flastmodified_von;
		private DateTime? flastmodified_am;
		private string ffinanzverantname;
		private string ffinanzverantvorname;
		private string ffinanzveranttelefon;
		private sal_abteilungen ffk_finanzverantabteilung;
		private string fnotizen;
		private string fstrassezusatz;
		private string freserve1;
		/// <summary>
		/// This plain int? sits beside the sal_abteilungen reference ffk_finanzverantabteilung.
		/// Each is set on its own, and nothing in this class keeps the two in step.
		/// </summary>
		private int? ffk_finanzverantabtnr;
		private int? fvisible;
		/// <summary>
		/// Points to another sal_firma row. Because the setter only compares against the current
		/// value, a firm can also be set to point at itself.
		/// </summary>
		private sal_firma ffk_stellen;
		private int? ffk_lohnverantanrede;
		private int? ffk_finanzverantanrede;
		private DateTime? ffromdate;
		private DateTime? ftodate;
		private DateTime? finsertdate;
		private string finsertuser;
		private string finsertmachine;
		private string floblattbemerkstatischDE;
		private string floblattbemerkstatischFRA;
		private string floblattbemerkstatischITA;
		private string floblattbemerkstatischENG;
		private string fUID;
		private string fHRNR;
		/// <summary>
		/// Non-nullable double, so a new firm reads 0.0 until it is assigned.
		/// </summary>
		private double fArbeitszeit;
		private string fFAKMitgliedNr;
		private string fFAKNr;
		private int? fLohnvereinbarung;
		private string _lohnverantemail;
		private string _treuhandName;
		private string _treuhandNameZusatz;
		private string _treuhandStrasse;
		private string _treuhandOrt;
		private string _treuhandUID;
		private string _treuhandAbteilung;
		private string _treuhandPlz;
		#endregion Fields
		#region Properties
		/// <summary>
		/// A plain [Key] has no AutoGenerate, so XPO does not create this value; the caller must
		/// assign a unique key before the object is saved.
		/// </summary>
		[Key]public int key_firma
		{
			get { return fkey_firma; }
			set { SetPropertyValue("key_firma", ref fkey_firma, value); }
		}
		public string bezeichnung
		{
			// SecureTrim applies only on read. SetPropertyValue compares against the raw,
			// untrimmed field, so setting " A " after "A" still counts as a change and marks the
			// object modified.
			get { return fbezeichnung.SecureTrim(); }
			set { SetPropertyValue("bezeichnung", ref fbezeichnung, value); }
		}
		public string zusatzbezeichnung1
		{
			get { return fzusatzbezeichnung1.SecureTrim(); }
			set { SetPropertyValue("zusatzbezeichnung1", ref fzusatzbezeichnung1, value); }
		}
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		public string zusatzbezeichnung2
		{
			get { return fzusatzbezeichnung2.SecureTrim(); }
			set { SetPropertyValue("zusatzbezeichnung2", ref fzusatzbezeichnung2, value); }
		}
		public string strasse
		{
			get { return fstrasse.SecureTrim(); }
			set { SetPropertyValue("strasse", ref fstrasse, value); }
		}
		public string telefon1
		{
			get { return ftelefon1.SecureTrim(); }
			set { SetPropertyValue("telefon1", ref ftelefon1, value); }
		}
		public string telefon2
		{
			get { return ftelefon2.SecureTrim(); }
			set { SetPropertyValue("telefon2", ref ftelefon2, value); }
		}
		public string fax
		{
			get { return ffax.SecureTrim(); }
			set { SetPropertyValue("fax", ref ffax, value); }
		}
		public string email
		{
			get { return femail.SecureTrim(); }
			set { SetPropertyValue("email", ref femail, value); }
		}
		public sal_ortschaften fk_plzortnr
		{
			get { return ffk_plzortnr; }
			// Returning early when the reference is unchanged keeps XPO from flagging the object
			// as modified. OnChanged receives both the old and the new value so the session can
			// record the change.
			set
			{
				sal_ortschaften fk_plzortnrOld = ffk_plzortnr;
				if(fk_plzortnrOld == value)
					return;
				ffk_plzortnr = value;
				OnChanged("fk_plzortnr", fk_plzortnrOld, value);
			}
		}
		public string lohnverantname
		{
			get { return flohnverantname.SecureTrim(); }
			set { SetPropertyValue("lohnverantname", ref flohnverantname, value); }
		}
		public string lohnverantvorname
		{
			get { return flohnverantvorname.SecureTrim(); }
			set { SetPropertyValue("lohnverantvorname", ref flohnverantvorname, value); }
		}
		public string lohnveranttelefon
		{
			get { return flohnveranttelefon.SecureTrim(); }
			set { SetPropertyValue("lohnveranttelefon", ref flohnveranttelefon, value); }
		}
		public sal_abteilungen fk_lohnverantabteilung
		{
			get { return ffk_lohnverantabteilung; }
			set
			{
				sal_abteilungen fk_lohnverantabteilungOld = ffk_lohnverantabteilung;
				if(fk_lohnverantabteilungOld == value)
					return;
				ffk_lohnverantabteilung = value;
				OnChanged("fk_lohnverantabteilung", fk_lohnverantabteilungOld, value);
			}
		}
		public string erfasstvon
		{
			get { return ferfasstvon.SecureTrim(); }
			set { SetPropertyValue("erfasstvon", ref ferfasstvon, value); }
		}
		public DateTime? erfasstam
		{
			get { return ferfasstam; }
			set { SetPropertyValue("erfasstam", ref ferfasstam, value); }
		}
		public string lastmodified_von
		{
			get { return flastmodified_von.SecureTrim(); }
			set { SetPropertyValue("lastmodified_von", ref flastmodified_von, value); }
		}
		public DateTime? lastmodified_am
		{
			get { return flastmodified_am; }
			set { SetPropertyValue("lastmodified_am", ref flastmodified_am, value); }
		}
		public string finanzverantname
		{
			get { return ffinanzverantname.SecureTrim(); }
			set { SetPropertyValue("finanzverantname", ref ffinanzverantname, value); }
		}
		public string finanzverantvorname
		{
			get { return ffinanzverantvorname.SecureTrim(); }
			set { SetPropertyValue("finanzverantvorname", ref ffinanzverantvorname, value); }
		}
		public string finanzveranttelefon
		{
			get { return ffinanzveranttelefon.SecureTrim(); }
			set { SetPropertyValue("finanzveranttelefon", ref ffinanzveranttelefon, value); }
		}
		public sal_abteilungen fk_finanzverantabteilung
		{
			get { return ffk_finanzverantabteilung; }
			set
			{
				sal_abteilungen fk_finanzverantabteilungOld = ffk_finanzverantabteilung;
				if(fk_finanzverantabteilungOld == value)
					return;
				ffk_finanzverantabteilung = value;
				OnChanged("fk_finanzverantabteilung", fk_finanzverantabteilungOld, value);
			}
		}
		public string notizen
		{
			get { return fnotizen.SecureTrim(); }
			set { SetPropertyValue("notizen", ref fnotizen, value); }
		}
		public string strassezusatz
		{
			get { return fstrassezusatz.SecureTrim(); }
			set { SetPropertyValue("strassezusatz", ref fstrassezusatz, value); }
		}
		public string reserve1
		{
			get { return freserve1.SecureTrim(); }
			set { SetPropertyValue("reserve1", ref freserve1, value); }
		}
		public int? fk_finanzverantabtnr
		{
			get { return ffk_finanzverantabtnr; }
			set { SetPropertyValue("fk_finanzverantabtnr", ref ffk_finanzverantabtnr, value); }
		}
		/// <summary>
		/// Stored as int? rather than bool; nothing in this class gives its values a meaning.
		/// </summary>
		public int? visible
		{
			get { return fvisible; }
			set { SetPropertyValue("visible", ref fvisible, value); }
		}
		public sal_firma fk_stellen
		{
			get { return ffk_stellen; }
			set
			{
				sal_firma fk_stellenOld = ffk_stellen;
				if(fk_stellenOld == value)
					return;
				ffk_stellen = value;
				OnChanged("fk_stellen", fk_stellenOld, value);
			}
		}
		public int? fk_lohnverantanrede
		{
			get { return ffk_lohnverantanrede; }
			set { SetPropertyValue("fk_lohnverantanrede", ref ffk_lohnverantanrede, value); }
		}
		public int? fk_finanzverantanrede
		{
			get { return ffk_finanzverantanrede; }
			set { SetPropertyValue("fk_finanzverantanrede", ref ffk_finanzverantanrede, value); }
		}
		/// <summary>
		/// Nothing here checks that fromdate lies before todate, or that either is set.
		/// </summary>
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		/// <summary>
		/// DbType sets the column type XPO uses when it creates the schema. The four remark
		/// variants use text columns so their length is not limited to a varchar size.
		/// </summary>
		[DbType("text")]public string loblattbemerkstatischDE
		{
			get { return floblattbemerkstatischDE.SecureTrim(); }
			set { SetPropertyValue("loblattbemerkstatischDE", ref floblattbemerkstatischDE, value); }
		}
		[DbType("text")]public string loblattbemerkstatischFRA
		{
			get { return floblattbemerkstatischFRA.SecureTrim(); }
			set { SetPropertyValue("loblattbemerkstatischFRA", ref floblattbemerkstatischFRA, value); }
		}
		[DbType("text")]public string loblattbemerkstatischITA
		{
			get { return floblattbemerkstatischITA.SecureTrim(); }
			set { SetPropertyValue("loblattbemerkstatischITA", ref floblattbemerkstatischITA, value); }
		}
		[DbType("text")]public string loblattbemerkstatischENG
		{
			get { return floblattbemerkstatischENG.SecureTrim(); }
			set { SetPropertyValue("loblattbemerkstatischENG", ref floblattbemerkstatischENG, value); }
		}
		/// <summary>
		/// Declared as varchar(MAX), unlike the varchar(100) columns of the lohnverantemail and
		/// treuhand properties further down.
		/// </summary>
		[DbType("varchar(MAX)")]
		public string UID
		{
			get { return fUID.SecureTrim(); }
			set { SetPropertyValue("UID", ref fUID, value); }
		}
		[DbType("varchar(MAX)")]
		public string HRNR
		{
			get { return fHRNR.SecureTrim(); }
			set { SetPropertyValue("HRNR", ref fHRNR, value); }
		}
		public double Arbeitszeit
		{
			get { return fArbeitszeit; }
			set { SetPropertyValue("Arbeitszeit", ref fArbeitszeit, value); }
		}
		[DbType("varchar(MAX)")]
		public string FAKMitgliedNr
		{
			get { return fFAKMitgliedNr.SecureTrim(); }
			set { SetPropertyValue("FAKMitgliedNr", ref fFAKMitgliedNr, value); }
		}
		[DbType("varchar(MAX)")]
		public string FAKNr
		{
			get { return fFAKNr.SecureTrim(); }
			set { SetPropertyValue("FAKNr", ref fFAKNr, value); }
		}
		public int? Lohnvereinbarung
		{
			get { return fLohnvereinbarung; }
			set { SetPropertyValue("Lohnvereinbarung", ref fLohnvereinbarung, value); }
		}
		/// <summary>
		/// The schema caps this column at 100 characters, but the setter does not check length, so
		/// the limit is enforced only by the database.
		/// </summary>
		[DbType("varchar(100)")]
		public string lohnverantemail
		{
			get { return _lohnverantemail.SecureTrim(); }
			set { SetPropertyValue("lohnverantemail", ref _lohnverantemail, value); }
		}
		[DbType("varchar(100)")]
		public string treuhandName
		{
			get { return _treuhandName.SecureTrim(); }
			set { SetPropertyValue("treuhandName", ref _treuhandName, value); }
		}
		[DbType("varchar(100)")]
		public string treuhandNameZusatz
		{
			get { return _treuhandNameZusatz.SecureTrim(); }
			set { SetPropertyValue("treuhandNameZusatz", ref _treuhandNameZusatz, value); }
		}
		[DbType("varchar(100)")]
		public string treuhandStrasse
		{
			get { return _treuhandStrasse.SecureTrim(); }
			set { SetPropertyValue("treuhandStrasse", ref _treuhandStrasse, value); }
		}
		[DbType("varchar(100)")]
		public string treuhandOrt
		{
			get { return _treuhandOrt.SecureTrim(); }
			set { SetPropertyValue("treuhandOrt", ref _treuhandOrt, value); }
		}
		[DbType("varchar(100)")]
		public string treuhandUID
		{
			get { return _treuhandUID.SecureTrim(); }
			set { SetPropertyValue("treuhandUID", ref _treuhandUID, value); }
		}
		[DbType("varchar(100)")]
		public string treuhandAbteilung
		{
			get { return _treuhandAbteilung.SecureTrim(); }
			set { SetPropertyValue("treuhandAbteilung", ref _treuhandAbteilung, value); }
		}
		/// <summary>
		/// At 10 characters, this is the narrowest declared column in the class.
		/// </summary>
		[DbType("varchar(10)")]
		public string treuhandPlz
		{
			get { return _treuhandPlz.SecureTrim(); }
			set { SetPropertyValue("treuhandPlz", ref _treuhandPlz, value); }
		}
		#endregion Properties
		/// <summary>
		/// The object is bound to the given session, which loads it and later saves it.
		/// </summary>
		public sal_firma(Session session) : base(session) {}
		/// <summary>
		/// Without an argument, the object joins the global Session.DefaultSession instead of a
		/// caller-chosen session or unit of work.
		/// </summary>
		public sal_firma() : base(Session.DefaultSession) {}
		/// <summary>
		/// XPO calls AfterConstruction only for newly created objects, not for loaded ones. The
		/// override only calls base, so a new firm starts with null strings, null references and
		/// dates, and an Arbeitszeit of 0.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
