/*
 * Maps a sal_versicherungen record through DevExpress XPO on top of BaseMDO<int>, with the XPO key
 * key_versicherung exposed again as Id. Beside company, address, contact, police and versNr
 * columns, validity dates and insert fields, it holds four numbered slots each for Bezeichnung,
 * Notizen, Typ and NoneReason. These slots sit alongside its four I18n interfaces. fk_parent links
 * a record to another of the same type, and an association collection reaches its
 * sal_versicherungenHist rows. Most string getters pass the stored value through SecureTrim while
 * setters store it as given, and all scalar setters go through SetPropertyValue for change
 * tracking.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Each I18n interface has four numbered properties of the same stem (0 to 3) further down; Id,
    /// required by BaseMDO&lt;int&gt;, reads and writes the same field as key_versicherung.
    /// </summary>
    public class sal_versicherungen : BaseMDO<int>, I18nBezeichnung, I18nNotizen, I18nTyp, I18nNoneReason
    {
        /// <summary>
        /// Binds the object to the given session, which tracks changes and saves it; use this
        /// inside a unit of work.
        /// </summary>
        public sal_versicherungen(Session session) : base(session) { }

        /// <summary>
        /// Uses XPO's static Session.DefaultSession, so an object created this way is outside any
        /// unit of work a caller has open.
        /// </summary>
        public sal_versicherungen() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// XPO runs this only for new objects, not for loaded ones; it currently adds nothing to
        /// the base logic, so no field gets a default here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Deleted is an ordinary persisted column: setting it changes a value and does not remove
        /// the row from the session or the database.
        /// </summary>
        private bool _deleted;
        /// <summary>
        /// Nullable, so Enabled has three states, and code reading it must decide how to treat
        /// null.
        /// </summary>
        private bool? bEnabled;
        private sal_firma ffk_firma;
        private string fkuerzel;
        private int fendstufe;
        private sal_versicherungen ffk_parent;
        private string fgesellschaft;
        private string fzusatz;
        private string fstrasse;
        private string fadresszusatz;
        private sal_ortschaften ffk_plzort;
        private string fkontaktfunktion;
        private string fkontaktname;
        private string fkontaktvorname;
        private string fkontakttelefon;
        private string fkontaktmobile;
        private string fkontaktfax;
        private string fkontaktemail;
        private string fpoliceabrnr;
        private string fpolicename;
        private string fpolicenr;
        private int? fgridtyp;
        private string fkontakthomepage;
        private int fsortkey;
        private string fversNr1;
        private string fversNr2;
        private string fversNr3;
        private string fversNr4;
        /// <summary>
        /// fromdate, todate and insertdate are nullable, so an unset date stays null instead of
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? ffromdate;
        private DateTime? ftodate;
        private DateTime? finsertdate;
        private string finsertuser;
        private string finsertmachine;
        private int? fVersTyp;
        private int? ffk_kanton;
        /// <summary>
        /// Starts at Unassigned.Int rather than 0, so a new object's key and Id read that value
        /// until one is assigned.
        /// </summary>
        private int fkey_versicherung = Unassigned.Int;

        /// <summary>
        /// Primary key
        /// </summary>
        [DevExpress.Xpo.Key]
        public int key_versicherung
        {
            // Marked Key without AutoGenerate, so XPO assigns no value; code creating a record
            // must set key_versicherung or Id before saving.
            get
            {
                return fkey_versicherung;
            }
            set
            {
                SetPropertyValue("key_versicherung", ref fkey_versicherung, value);
            }
        }

        /// <summary>
        /// Id shares fkey_versicherung with key_versicherung: the getter reads the field directly
        /// and the setter delegates, so change notification is raised under the name
        /// key_versicherung, never Id.
        /// </summary>
        public override int Id
        {
            get { return fkey_versicherung; }
            set { key_versicherung = value; }
        }

        /// <summary>
        /// NonPersistent, so this is computed on every read and never stored.
        /// </summary>
        [NonPersistent]
        public string DescriptionTyp
        {
            get
            {
                // When VersTyp has a value, it is cast to Commons.LohncodePerson and described
                // through Commons.Utils.GetDescription. A C# enum cast does not check that the
                // number is a defined member. With VersTyp null the result is kuerzel, read
                // through SecureTrim.
                if (VersTyp != null)
                {
                    return Commons.Utils.GetDescription((Commons.LohncodePerson)VersTyp);
                }
                return kuerzel;
            }
        }

        /// <summary>
        /// The association name must match the one declared on the sal_versicherungenHist side;
        /// GetCollection returns XPO's collection for that link, whose rows XPO loads from the
        /// database when it is accessed.
        /// </summary>
        [Association("sal_versicherungen-sal_versicherungenHist")]
        public XPCollection<sal_versicherungenHist> sal_versicherungenHist
        {
            get { return GetCollection<sal_versicherungenHist>("sal_versicherungenHist"); }
        }

        public bool Deleted
        {
            get { return _deleted; }
            set { SetPropertyValue("Deleted", ref _deleted, value); }
        }

        public bool? Enabled
        {
            get { return bEnabled; }
            set { SetPropertyValue("Enabled", ref bEnabled, value); }
        }

        /// <summary>
        /// Reference setters here (fk_firma, fk_parent, fk_plzort) return early when the same
        /// instance is assigned, then store the new one and call OnChanged with old and new values
        /// so XPO marks the object modified.
        /// </summary>
        public sal_firma fk_firma
        {
            get { return ffk_firma; }
            set
            {
                sal_firma oldValue = ffk_firma;
                if (ReferenceEquals(oldValue, value)) return;
                ffk_firma = value;
                OnChanged("fk_firma", oldValue, value);
            }
        }

        /// <summary>
        /// Read by DescriptionTyp as its fallback when VersTyp is null, so a blank kuerzel there
        /// gives a blank type description.
        /// </summary>
        public string kuerzel
        {
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
        }

        /// <summary>
        /// endstufe accepts any integer; unset it reads 0.
        /// </summary>
        public int endstufe
        {
            get { return fendstufe; }
            set { SetPropertyValue("endstufe", ref fendstufe, value); }
        }

        /// <summary>
        /// Refers to another sal_versicherungen, so records can form a parent chain; the setter
        /// compares only references and stores whatever instance it is given.
        /// </summary>
        public sal_versicherungen fk_parent
        {
            get { return ffk_parent; }
            set
            {
                sal_versicherungen oldValue = ffk_parent;
                if (ReferenceEquals(oldValue, value)) return;
                ffk_parent = value;
                OnChanged("fk_parent", oldValue, value);
            }
        }

        /// <summary>
        /// Like the other address and contact strings, returned through SecureTrim and stored as
        /// given; with no DbType, XPO's default string mapping sets the column size.
        /// </summary>
        public string gesellschaft
        {
            get { return fgesellschaft.SecureTrim(); }
            set { SetPropertyValue("gesellschaft", ref fgesellschaft, value); }
        }

        public string zusatz
        {
            get { return fzusatz.SecureTrim(); }
            set { SetPropertyValue("zusatz", ref fzusatz, value); }
        }

        public string strasse
        {
            get { return fstrasse.SecureTrim(); }
            set { SetPropertyValue("strasse", ref fstrasse, value); }
        }

        public string adresszusatz
        {
            get { return fadresszusatz.SecureTrim(); }
            set { SetPropertyValue("adresszusatz", ref fadresszusatz, value); }
        }

        /// <summary>
        /// Unlike fk_kanton, this is an object reference, so XPO resolves the related
        /// sal_ortschaften row rather than keeping a bare number.
        /// </summary>
        public sal_ortschaften fk_plzort
        {
            get { return ffk_plzort; }
            set
            {
                sal_ortschaften oldValue = ffk_plzort;
                if (ReferenceEquals(oldValue, value)) return;
                ffk_plzort = value;
                OnChanged("fk_plzort", oldValue, value);
            }
        }

        public string kontaktfunktion
        {
            get { return fkontaktfunktion.SecureTrim(); }
            set { SetPropertyValue("kontaktfunktion", ref fkontaktfunktion, value); }
        }

        public string kontaktname
        {
            get { return fkontaktname.SecureTrim(); }
            set { SetPropertyValue("kontaktname", ref fkontaktname, value); }
        }

        public string kontaktvorname
        {
            get { return fkontaktvorname.SecureTrim(); }
            set { SetPropertyValue("kontaktvorname", ref fkontaktvorname, value); }
        }

        public string kontakttelefon
        {
            get { return fkontakttelefon.SecureTrim(); }
            set { SetPropertyValue("kontakttelefon", ref fkontakttelefon, value); }
        }

        public string kontaktmobile
        {
            get { return fkontaktmobile.SecureTrim(); }
            set { SetPropertyValue("kontaktmobile", ref fkontaktmobile, value); }
        }

        public string kontaktfax
        {
            get { return fkontaktfax.SecureTrim(); }
            set { SetPropertyValue("kontaktfax", ref fkontaktfax, value); }
        }

        /// <summary>
        /// The contact strings are stored as given; the class does no format check on e-mail,
        /// phone, fax or homepage values.
        /// </summary>
        public string kontaktemail
        {
            get { return fkontaktemail.SecureTrim(); }
            set { SetPropertyValue("kontaktemail", ref fkontaktemail, value); }
        }

        /// <summary>
        /// policeabrnr, policename and policenr are plain strings read through SecureTrim, with no
        /// check that any of them is filled.
        /// </summary>
        public string policeabrnr
        {
            get { return fpoliceabrnr.SecureTrim(); }
            set { SetPropertyValue("policeabrnr", ref fpoliceabrnr, value); }
        }

        public string policename
        {
            get { return fpolicename.SecureTrim(); }
            set { SetPropertyValue("policename", ref fpolicename, value); }
        }

        public string policenr
        {
            get { return fpolicenr.SecureTrim(); }
            set { SetPropertyValue("policenr", ref fpolicenr, value); }
        }

        /// <summary>
        /// Nullable integer, so null and 0 are different states for gridtyp.
        /// </summary>
        public int? gridtyp
        {
            get { return fgridtyp; }
            set { SetPropertyValue("gridtyp", ref fgridtyp, value); }
        }

        public string kontakthomepage
        {
            get { return fkontakthomepage.SecureTrim(); }
            set { SetPropertyValue("kontakthomepage", ref fkontakthomepage, value); }
        }

        /// <summary>
        /// sortkey reads 0 when unset; the class does not keep values unique across records.
        /// </summary>
        public int sortkey
        {
            get { return fsortkey; }
            set { SetPropertyValue("sortkey", ref fsortkey, value); }
        }

        /// <summary>
        /// versNr1 to versNr4 get an explicit varchar(200) column instead of the default string
        /// mapping the contact fields use.
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(200)")]
        public string versNr1
        {
            get { return fversNr1.SecureTrim(); }
            set { SetPropertyValue("versNr1", ref fversNr1, value); }
        }

        [DevExpress.Xpo.DbType("varchar(200)")]
        public string versNr2
        {
            get { return fversNr2.SecureTrim(); }
            set { SetPropertyValue("versNr2", ref fversNr2, value); }
        }

        [DevExpress.Xpo.DbType("varchar(200)")]
        public string versNr3
        {
            get { return fversNr3.SecureTrim(); }
            set { SetPropertyValue("versNr3", ref fversNr3, value); }
        }

        [DevExpress.Xpo.DbType("varchar(200)")]
        public string versNr4
        {
            get { return fversNr4.SecureTrim(); }
            set { SetPropertyValue("versNr4", ref fversNr4, value); }
        }

        /// <summary>
        /// fromdate and todate are set independently; the class does not relate one to the other.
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

        /// <summary>
        /// insertdate, insertuser and insertmachine must be filled by callers; nothing in this
        /// class sets them on creation, AfterConstruction included.
        /// </summary>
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
        /// Feeds DescriptionTyp and ToString; when null, DescriptionTyp falls back to kuerzel and
        /// ToString shows an empty type.
        /// </summary>
        public int? VersTyp
        {
            get { return fVersTyp; }
            set { SetPropertyValue("VersTyp", ref fVersTyp, value); }
        }

        /// <summary>
        /// Held as a nullable integer rather than a reference, so no related object is loaded for
        /// it.
        /// </summary>
        public int? fk_kanton
        {
            get { return ffk_kanton; }
            set { SetPropertyValue("fk_kanton", ref ffk_kanton, value); }
        }

        /// <summary>
        /// Bezeichnung0 to Bezeichnung3 are varchar(MAX), so the column definition puts no length
        /// limit on them.
        /// </summary>
        private string _bezeichnung0;

        /// <summary>
        /// Ausgeschrieben die Bezeichnung dieses Eintrags in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string Bezeichnung0
        {
            get { return _bezeichnung0.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value); }
        }

        private string _bezeichnung1;

        /// <summary>
        /// Ausgeschrieben die Bezeichnung dieses Eintrags 1 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string Bezeichnung1
        {
            get { return _bezeichnung1.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value); }
        }

        private string _bezeichnung2;

        /// <summary>
        /// Ausgeschrieben die Bezeichnung dieses Eintrags 2 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string Bezeichnung2
        {
            get { return _bezeichnung2.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value); }
        }

        private string _bezeichnung3;

        /// <summary>
        /// Ausgeschrieben die Bezeichnung dieses Eintrags 3 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string Bezeichnung3
        {
            get { return _bezeichnung3.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value); }
        }

        /// <summary>
        /// Notizen0 to Notizen3 carry no DbType, so unlike Bezeichnung they use XPO's default
        /// string mapping and its size.
        /// </summary>
        private string _notizen0;

        /// <summary>
        /// Ausgeschrieben Notizen dieses Eintrags in kontextsprache
        /// </summary>
        public string Notizen0
        {
            get { return _notizen0.SecureTrim(); }
            set { SetPropertyValue("Notizen0", ref _notizen0, value); }
        }

        private string _notizen1;

        /// <summary>
        /// Ausgeschrieben Notizen dieses Eintrags 1 Übersetzung in kontextsprache
        /// </summary>
        public string Notizen1
        {
            get { return _notizen1.SecureTrim(); }
            set { SetPropertyValue("Notizen1", ref _notizen1, value); }
        }

        private string _notizen2;

        /// <summary>
        /// Ausgeschrieben Notizen dieses Eintrags 2 Übersetzung in kontextsprache
        /// </summary>
        public string Notizen2
        {
            get { return _notizen2.SecureTrim(); }
            set { SetPropertyValue("Notizen2", ref _notizen2, value); }
        }

        private string _notizen3;

        /// <summary>
        /// Ausgeschrieben Notizen dieses Eintrags 3 Übersetzung in kontextsprache
        /// </summary>
        public string Notizen3
        {
            get { return _notizen3.SecureTrim(); }
            set { SetPropertyValue("Notizen3", ref _notizen3, value); }
        }
        /// <summary>
        /// Typ0 to Typ3 are limited to varchar(50), the narrowest explicit text columns in this
        /// class.
        /// </summary>
        private string _typ0;

        /// <summary>
        /// Ausgeschrieben Typ dieses Eintrags in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Typ0
        {
            get { return _typ0.SecureTrim(); }
            set { SetPropertyValue("Typ0", ref _typ0, value); }
        }

        private string _typ1;

        /// <summary>
        /// Ausgeschrieben Typ dieses Eintrags 1 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Typ1
        {
            get { return _typ1.SecureTrim(); }
            set { SetPropertyValue("Typ1", ref _typ1, value); }
        }

        private string _typ2;

        /// <summary>
        /// Ausgeschrieben Typ dieses Eintrags 2 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Typ2
        {
            get { return _typ2.SecureTrim(); }
            set { SetPropertyValue("Typ2", ref _typ2, value); }
        }

        private string _typ3;

        /// <summary>
        /// Ausgeschrieben Typ dieses Eintrags 3 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Typ3
        {
            get { return _typ3.SecureTrim(); }
            set { SetPropertyValue("Typ3", ref _typ3, value); }
        }

        /// <summary>
        /// NoneReason0 to NoneReason3 use varchar(MAX), like Bezeichnung.
        /// </summary>
        private string _noneReason0;

        /// <summary>
        /// Ausgeschrieben Ersatztext1 dieses Eintrags in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string NoneReason0
        {
            get { return _noneReason0.SecureTrim(); }
            set { SetPropertyValue("NoneReason0", ref _noneReason0, value); }
        }

        private string _noneReason1;

        /// <summary>
        /// Ausgeschrieben Ersatztext1 dieses Eintrags 1Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string NoneReason1
        {
            get { return _noneReason1.SecureTrim(); }
            set { SetPropertyValue("NoneReason1", ref _noneReason1, value); }
        }

        private string _noneReason2;

        /// <summary>
        /// Ausgeschrieben Ersatztext1 dieses Eintrags 2 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string NoneReason2
        {
            get { return _noneReason2.SecureTrim(); }
            set { SetPropertyValue("NoneReason2", ref _noneReason2, value); }
        }

        private string _noneReason3;

        /// <summary>
        /// Ausgeschrieben Ersatztext1 dieses Eintrags 3 Übersetzung in kontextsprache
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(MAX)")]
        public string NoneReason3
        {
            get { return _noneReason3.SecureTrim(); }
            set { SetPropertyValue("NoneReason3", ref _noneReason3, value); }
        }

        /// <summary>
        /// UID is stored as varchar(100) and read through SecureTrim; the class neither generates
        /// nor checks it.
        /// </summary>
        private string fUID;
        [DevExpress.Xpo.DbType("varchar(100)")]
        public string UID
        {
            get { return fUID.SecureTrim(); }
            set { SetPropertyValue("UID", ref fUID, value); }
        }

        /// <summary>
        /// Builds a short label from key_versicherung, VersTyp and Bezeichnung0. string.Format
        /// renders a null VersTyp as empty, so key 5 with no type gives sal_versicherung[ Id:'5',
        /// Typ:'', Bezeichnung:'…'], with Bezeichnung0 in the last slot.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sal_versicherung[ Id:'{0}', Typ:'{1}', Bezeichnung:'{2}']", key_versicherung, VersTyp, Bezeichnung0);
        }
    }
}
