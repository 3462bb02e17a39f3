/*
 * Holds one insurance record with four slots each for labels, types, notes and none-reasons, along
 * with address, contact, policy numbers, validity dates and soft-delete state. Three constructors
 * fill it. One clones another model as a copy with key -1, another maps a sal_versicherungen row
 * and trims every string, and a protected one builds a bare node from a key, type, label, parent
 * and level for subclasses. Both public constructors take the firm key from the current session,
 * not from the source. Id reads and writes key_versicherung, so the two always hold the same
 * value.
 */
using System;
using Commons;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Versicherungs-Model
    /// </summary>
    public class VersicherungModel: MIVORIO.BIZ.Dao.ModelBase<int>, Commons.API.i18n.I18nBezeichnung, Commons.API.i18n.I18nTyp, Commons.API.i18n.I18nNotizen, Commons.API.i18n.I18nNoneReason, Commons.API.DAL.ISoftDeleteable
    {
        /// <summary>
        /// Constructor Default Value
        /// </summary>
        public VersicherungModel()
        {
        }

        /// <summary>
        /// Clone Constructor
        /// </summary>
        public VersicherungModel(VersicherungModel source)
        {
            // The clone starts with key -1 rather than the source key, so Id reads -1 until a new
            // key is set.
            key_versicherung = -1;
            fk_kanton = source.fk_kanton;
            fk_parent = source.fk_parent;
            VersTyp = source.VersTyp;
            adresszusatz = source.adresszusatz;
            Bezeichnung0 = source.Bezeichnung0;
            Bezeichnung1 = source.Bezeichnung1;
            Bezeichnung2 = source.Bezeichnung2;
            Bezeichnung3 = source.Bezeichnung3;
            // The firm comes from the active session, not from the source, so a clone belongs to
            // whichever firm is current when it is made.
            fk_firma = SessionManager.Current.Firma;
            fk_plzort = source.fk_plzort;
            fromdate = source.fromdate;
            endstufe = source.endstufe;
            gesellschaft = source.gesellschaft;
            gridtyp = source.gridtyp;
            // Insert metadata is copied unchanged, so the clone reports the source's insert date,
            // user and machine.
            insertdate= source.insertdate;
            insertmachine = source.insertmachine;
            insertuser = source.insertuser;
            kontaktemail = source.kontaktemail;
            kontaktfax = source.kontaktfax;
            kontaktfunktion = source.kontaktfunktion;
            kontakthomepage = source.kontakthomepage;
            kontaktmobile = source.kontaktmobile;
            kontaktname = source.kontaktname;
            kontakttelefon = source.kontakttelefon;
            kontaktvorname = source.kontaktvorname;
            Notizen0 = source.Notizen0;
            Notizen1 = source.Notizen1;
            Notizen2 = source.Notizen2;
            Notizen3 = source.Notizen3;
            policeabrnr = source.policeabrnr;
            policename = source.policename;
            policenr = source.policenr;
            sortkey = source.sortkey;
            strasse = source.strasse;
            todate = source.todate;
            Typ0 = source.Typ0; 
            Typ1 = source.Typ1;
            Typ2 = source.Typ2;
            Typ3 = source.Typ3;
            zusatz = source.zusatz;
            versNr1 = source.versNr1;
            versNr2 = source.versNr2;
            versNr3 = source.versNr3;
            versNr4 = source.versNr4;
            // Deleted and UID are not copied, so a clone starts with Deleted false and UID null.
            Enabled = source.Enabled;
            Kuerzel = source.Kuerzel;
            NoneReason0 = source.NoneReason0;
            NoneReason1 = source.NoneReason1;
            NoneReason2 = source.NoneReason2;
            NoneReason3 = source.NoneReason3;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="source">DataSource</param>
        public VersicherungModel(sal_versicherungen source)
        {
            key_versicherung = source.key_versicherung;
            // A missing canton becomes -1 because fk_kanton is a non-nullable int.
            fk_kanton = source.fk_kanton ?? -1;
            // When no parent record is linked, the value is 0, not null, even though fk_parent is
            // nullable; the protected constructor also defaults parent to 0.
            fk_parent = source.fk_parent?.key_versicherung ?? 0;
            VersTyp = source.VersTyp;
            // Every string taken from the row passes through SecureTrim. The clone constructor, by
            // contrast, copies strings as they are.
            adresszusatz = source.adresszusatz.SecureTrim();
            Bezeichnung0 = source.Bezeichnung0.SecureTrim();
            Bezeichnung1 = source.Bezeichnung1.SecureTrim();
            Bezeichnung2 = source.Bezeichnung2.SecureTrim();
            Bezeichnung3 = source.Bezeichnung3.SecureTrim();
            fk_firma = SessionManager.Current.Firma;
            // The postal place key stays null when no place record is linked.
            fk_plzort = source.fk_plzort?.key_plzortnr;
            fromdate = source.fromdate;
            endstufe = source.endstufe;
            gesellschaft = source.gesellschaft.SecureTrim();
            gridtyp = source.gridtyp;
            insertdate = source.insertdate;
            insertmachine = source.insertmachine.SecureTrim();
            insertuser = source.insertuser.SecureTrim();
            kontaktemail = source.kontaktemail.SecureTrim();
            kontaktfax = source.kontaktfax.SecureTrim();
            kontaktfunktion = source.kontaktfunktion.SecureTrim();
            kontakthomepage = source.kontakthomepage.SecureTrim();
            kontaktmobile = source.kontaktmobile.SecureTrim();
            kontaktname = source.kontaktname.SecureTrim();
            kontakttelefon = source.kontakttelefon.SecureTrim();
            kontaktvorname = source.kontaktvorname.SecureTrim();
            Notizen0 = source.Notizen0.SecureTrim();
            Notizen1 = source.Notizen1.SecureTrim();
            Notizen2 = source.Notizen2.SecureTrim();
            Notizen3 = source.Notizen3.SecureTrim();
            policeabrnr = source.policeabrnr.SecureTrim();
            policename = source.policename.SecureTrim();
            policenr = source.policenr.SecureTrim();
            sortkey = source.sortkey;
            strasse = source.strasse.SecureTrim();
            todate = source.todate;
            Typ0 = source.Typ0.SecureTrim(); 
            Typ1 = source.Typ1.SecureTrim();
            Typ2 = source.Typ2.SecureTrim();
            Typ3 = source.Typ3.SecureTrim();
            zusatz = source.zusatz.SecureTrim();
            versNr1 = source.versNr1.SecureTrim();
            versNr2 = source.versNr2.SecureTrim();
            versNr3 = source.versNr3.SecureTrim();
            versNr4 = source.versNr4.SecureTrim();
            // Comparing with true maps a null flag to false, so Enabled is true only when the row
            // says exactly true.
            Enabled = source.Enabled == true;
            // The row column is the lower-case kuerzel.
            Kuerzel = source.kuerzel.SecureTrim();
            NoneReason0 = source.NoneReason0.SecureTrim();
            NoneReason1 = source.NoneReason1.SecureTrim();
            NoneReason2 = source.NoneReason2.SecureTrim();
            NoneReason3 = source.NoneReason3.SecureTrim();
            // Of the three constructors, only this row constructor sets Deleted and UID.
            Deleted     = source.Deleted;
            UID        = source.UID.SecureTrim();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected VersicherungModel(int key, int? type, string bezeichnung, int? parent = 0, int endstufe = 1)
        {
            // Only the key, one label, parent, level and type are set. All other fields keep their
            // defaults, e.g. fk_firma 0, fk_kanton 0 and Enabled false.
            key_versicherung = key;
            // The single label string is handed to I18nUtils.SetBezeichnung, which writes it
            // through the I18nBezeichnung members of this object.
            Commons.API.i18n.I18nUtils.SetBezeichnung(this,bezeichnung);
            fk_parent = parent;
            // The this. prefix is needed because the parameter endstufe hides the property of the
            // same name.
            this.endstufe = endstufe;
            VersTyp = type;
        }

        /// <summary>
        /// Id Accessor
        /// </summary>
        public override int Id { get { return key_versicherung; } set { key_versicherung = value; } }
        /// <summary>
        /// UniqueID
        /// </summary>
        public string UID { get; set; }
        /// <summary>
        /// Gelöscht Flag
        /// </summary>
        public bool Deleted { get; set; }
        public string Kuerzel { get; set; }

        #region Properties
        /// <summary>
        /// Null in the title subclass, and null when a row has no type.
        /// </summary>
        public int? VersTyp { get; set; }
        public int key_versicherung { get; set; }
        /// <summary>
        /// Read from a row, -1 means no canton; a model built by the protected constructor holds 0.
        /// </summary>
        public int fk_kanton { get; set; }
        public int fk_firma { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        

        /// <summary>
        /// Defaults to 1 in the protected constructor; the title subclass passes 0.
        /// </summary>
        public int endstufe { get; set; }
        /// <summary>
        /// Holds 0 instead of null when a row has no parent.
        /// </summary>
        public int? fk_parent { get; set; }
        public string Typ0 { get; set; }
        public string Typ1 { get; set; }
        public string Typ2 { get; set; }
        public string Typ3 { get; set; }

        public string gesellschaft { get; set; }
        public string zusatz { get; set; }
        public string strasse { get; set; }
        public string adresszusatz { get; set; }
        public int? fk_plzort { get; set; }
        public string kontaktfunktion { get; set; }
        public string kontaktname { get; set; }
        public string kontaktvorname { get; set; }
        public string kontakttelefon { get; set; }
        public string kontaktmobile { get; set; }
        public string kontaktfax { get; set; }
        public string kontaktemail { get; set; }
        public string policeabrnr { get; set; }
        public string policename { get; set; }
        public string policenr { get; set; }
        public string Notizen0 { get; set; }
        public string Notizen1 { get; set; }
        public string Notizen2 { get; set; }
        public string Notizen3 { get; set; }
        public int? gridtyp { get; set; }
        public string kontakthomepage { get; set; }
        public int sortkey { get; set; }
        public string versNr1 { get; set; }
        public string versNr2 { get; set; }
        public string versNr3 { get; set; }
        public string versNr4 { get; set; }
        public DateTime? fromdate { get; set; }
        public DateTime? todate { get; set; }
        public DateTime? insertdate { get; set; }
        public string insertuser { get; set; }
        public string insertmachine { get; set; }
        public bool Enabled { get; set; }
        public string NoneReason0 { get; set; }
        public string NoneReason1 { get; set; }
        public string NoneReason2 { get; set; }
        public string NoneReason3 { get; set; }
	    #endregion

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
	    {
            // Only the first label slot is shown, trimmed. A null type formats as empty, e.g.
            // VersicherungModel( Id:'7', Typ:'', Bezeichnung:'X').
            return string.Format("VersicherungModel( Id:'{0}', Typ:'{1}', Bezeichnung:'{2}')", Id,VersTyp,Bezeichnung0.SecureTrim());
	    }
    }
}
