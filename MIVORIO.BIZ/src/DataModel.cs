/*
 * Two XPO persistent classes hold the same set of employee position fields:
 * sal_xxmitarbeiterstelle is keyed by a caller-assigned Key_MaStelle and carries an association
 * collection, while sal_xxmitarbeiterstelle_h has a generated key, keeps the source key as a bare
 * int and references a sal_firmaLohnlaeufe object. Scalar properties store through
 * SetPropertyValue. Reference properties use hand-written setters that compare instances with
 * ReferenceEquals before calling OnChanged. Both routes raise a change only when the stored value
 * actually differs, and that change notification is what XPO uses to mark an object for saving.
 * Neither class copies values into the other; whatever fills a copy must assign every property
 * itself.
 */
using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Current position record of an employee, persisted through XPO. It derives from XPLiteObject,
    /// so it has no optimistic-lock field and no deferred deletion: concurrent saves are not
    /// detected, and a delete removes the row. Every persistent property added here must also be
    /// added to sal_xxmitarbeiterstelle_h, or payroll-run history copies will silently lose that
    /// value.
    /// </summary>
    public class sal_xxmitarbeiterstelle : XPLiteObject
    {
        /// <summary>
        /// Backing field for the primary key. It is written only through the Key_MaStelle setter,
        /// so XPO sees every key change.
        /// </summary>
        int fKey_MaStelle;
        /// <summary>
        /// The plain [Key] attribute does not request auto-generation, so a new record keeps 0 here
        /// until a caller assigns a number. Two new records both left at 0 would share the same
        /// key.
        /// </summary>
        [Key]
        public int Key_MaStelle
        {
            get { return fKey_MaStelle; }
            // SetPropertyValue compares the stored value with the incoming one and assigns and
            // raises a change only when they differ. For example, setting 5 over a stored 5 leaves
            // the object unmodified, and setting 6 over 5 raises the change.
            set { SetPropertyValue<int>(nameof(Key_MaStelle), ref fKey_MaStelle, value); }
        }
        /// <summary>
        /// Nullable, so "not set" is kept apart from an explicit false; callers must handle null.
        /// </summary>
        bool? _ahvFreeAmountRenounced;
        /// <summary>
        /// Tests written as == true treat null the same as false, so use HasValue wherever the
        /// unset state must be told apart.
        /// </summary>
        public bool? AhvFreeAmountRenounced
        {
            get { return _ahvFreeAmountRenounced; }
            set { SetPropertyValue<bool?>(nameof(AhvFreeAmountRenounced), ref _ahvFreeAmountRenounced, value); }
        }
        string ffibuFreeText;
        /// <summary>
        /// Null and an empty string are separate stored values here; nothing normalises one to the
        /// other.
        /// </summary>
        public string FibuFreeText
        {
            get { return ffibuFreeText; }
            set { SetPropertyValue<string>(nameof(FibuFreeText), ref ffibuFreeText, value); }
        }
        // Collections
        [Association(@"sal_xxmitarbeiterstelle-sal_burstelle")]
        public XPCollection<sal_burstelle> sal_burstelle { get { return GetCollection<sal_burstelle>(nameof(sal_burstelle)); } }
        /// <summary>
        /// Reference properties use a hand-written setter instead of SetPropertyValue. Assigning
        /// the same instance returns early and raises no change, so the object is not marked
        /// modified. These references carry no Association, so no back-collection on the referenced
        /// object is updated.
        /// </summary>
        sal_mitarbeitereinaustritt fFK_EinAustritt;
        public sal_mitarbeitereinaustritt FK_EinAustritt
        {
            get { return fFK_EinAustritt; }
            set
            {
                // The old reference is captured before the field is overwritten, because OnChanged
                // needs both the previous and the new value.
                sal_mitarbeitereinaustritt oldValue = fFK_EinAustritt;
                // ReferenceEquals compares instances, not keys. Two distinct objects loaded for
                // the same row, for example from different sessions, therefore count as a change.
                // Assigning null when the field is already null returns here without raising
                // anything.
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_EinAustritt = value;
                // OnChanged runs after the assignment, so handlers that read FK_EinAustritt during
                // the notification already see the new value.
                OnChanged(nameof(FK_EinAustritt), oldValue, value);
            }
        }
        sal_Stellen fFK_Stelle;
        /// <summary>
        /// Same setter pattern as FK_EinAustritt. Assigning null over a set reference clears it and
        /// does raise a change, because null and the old instance are not the same reference.
        /// </summary>
        public sal_Stellen FK_Stelle
        {
            get { return fFK_Stelle; }
            set
            {
                sal_Stellen oldValue = fFK_Stelle;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Stelle = value;
                OnChanged(nameof(FK_Stelle), oldValue, value);
            }
        }
        int? fVorgabe_Stelle;
        public int? Vorgabe_Stelle
        {
            get { return fVorgabe_Stelle; }
            set { SetPropertyValue<int?>(nameof(Vorgabe_Stelle), ref fVorgabe_Stelle, value); }
        }
        /// <summary>
        /// Unlike most status fields here this is a non-nullable int, so an unset record reads and
        /// saves as 0.
        /// </summary>
        int _workingType;
        public int WorkingType
        {
            get { return _workingType; }
            set { SetPropertyValue<int>(nameof(WorkingType), ref _workingType, value); }
        }
        bool _aHVGemeldet;
        /// <summary>
        /// Non-nullable, so a new record starts at false and has no unset state.
        /// AhvFreeAmountRenounced above keeps null apart from false instead.
        /// </summary>
        public bool AHVGemeldet
        {
            get { return _aHVGemeldet; }
            set { SetPropertyValue<bool>(nameof(AHVGemeldet), ref _aHVGemeldet, value); }
        }
        /// <summary>
        /// Stored as a nullable int rather than a bool. Consumers compare numeric values, and null
        /// is a distinct state.
        /// </summary>
        int? fStelle_Aktiv;
        public int? Stelle_Aktiv
        {
            get { return fStelle_Aktiv; }
            set { SetPropertyValue<int?>(nameof(Stelle_Aktiv), ref fStelle_Aktiv, value); }
        }
        sal_funktionen fFK_Funktion;
        /// <summary>
        /// FK_Funktion and FK_FFunktion are independent fields of different types. Setting one
        /// never changes or clears the other.
        /// </summary>
        public sal_funktionen FK_Funktion
        {
            get { return fFK_Funktion; }
            set
            {
                sal_funktionen oldValue = fFK_Funktion;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Funktion = value;
                OnChanged(nameof(FK_Funktion), oldValue, value);
            }
        }
        sal_fuehrungsfunktionen fFK_FFunktion;
        public sal_fuehrungsfunktionen FK_FFunktion
        {
            get { return fFK_FFunktion; }
            set
            {
                sal_fuehrungsfunktionen oldValue = fFK_FFunktion;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_FFunktion = value;
                OnChanged(nameof(FK_FFunktion), oldValue, value);
            }
        }
        sal_abteilungen fFK_Abteilung;
        /// <summary>
        /// Reference to a sal_abteilungen object. Reassigning the same instance is ignored, so
        /// re-selecting the current department does not mark the record modified.
        /// </summary>
        public sal_abteilungen FK_Abteilung
        {
            get { return fFK_Abteilung; }
            set
            {
                sal_abteilungen oldValue = fFK_Abteilung;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Abteilung = value;
                OnChanged(nameof(FK_Abteilung), oldValue, value);
            }
        }
        DateTime? fStelle_Eintritt;
        /// <summary>
        /// Stelle_Eintritt and Stelle_Austritt are both optional and are stored as given. Nothing
        /// here requires the exit to fall on or after the entry.
        /// </summary>
        public DateTime? Stelle_Eintritt
        {
            get { return fStelle_Eintritt; }
            set { SetPropertyValue<DateTime?>(nameof(Stelle_Eintritt), ref fStelle_Eintritt, value); }
        }
        DateTime? fStelle_Austritt;
        public DateTime? Stelle_Austritt
        {
            get { return fStelle_Austritt; }
            set { SetPropertyValue<DateTime?>(nameof(Stelle_Austritt), ref fStelle_Austritt, value); }
        }
        sal_austrittsgruende fFK_Austrittsgrund;
        /// <summary>
        /// Stored independently of Stelle_Austritt: a reason can exist without an exit date, and an
        /// exit date without a reason.
        /// </summary>
        public sal_austrittsgruende FK_Austrittsgrund
        {
            get { return fFK_Austrittsgrund; }
            set
            {
                sal_austrittsgruende oldValue = fFK_Austrittsgrund;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Austrittsgrund = value;
                OnChanged(nameof(FK_Austrittsgrund), oldValue, value);
            }
        }
        /// <summary>
        /// Nullable double: a missing workload stays null instead of becoming 0, so callers must
        /// not treat null as zero workload.
        /// </summary>
        double? fStelle_Pensum;
        public double? Stelle_Pensum
        {
            get { return fStelle_Pensum; }
            set { SetPropertyValue<double?>(nameof(Stelle_Pensum), ref fStelle_Pensum, value); }
        }
        string fInfo1;
        /// <summary>
        /// Info1 to Info10 are ten separate free-text columns. Each one is set, compared and saved
        /// on its own.
        /// </summary>
        public string Info1
        {
            get { return fInfo1; }
            set { SetPropertyValue<string>(nameof(Info1), ref fInfo1, value); }
        }
        string fInfo2;
        public string Info2
        {
            get { return fInfo2; }
            set { SetPropertyValue<string>(nameof(Info2), ref fInfo2, value); }
        }
        string fInfo3;
        public string Info3
        {
            get { return fInfo3; }
            set { SetPropertyValue<string>(nameof(Info3), ref fInfo3, value); }
        }
        string fInfo4;
        public string Info4
        {
            get { return fInfo4; }
            set { SetPropertyValue<string>(nameof(Info4), ref fInfo4, value); }
        }
        string fInfo5;
        public string Info5
        {
            get { return fInfo5; }
            set { SetPropertyValue<string>(nameof(Info5), ref fInfo5, value); }
        }
        string fInfo6;
        public string Info6
        {
            get { return fInfo6; }
            set { SetPropertyValue<string>(nameof(Info6), ref fInfo6, value); }
        }
        string fInfo7;
        public string Info7
        {
            get { return fInfo7; }
            set { SetPropertyValue<string>(nameof(Info7), ref fInfo7, value); }
        }
        string fInfo8;
        public string Info8
        {
            get { return fInfo8; }
            set { SetPropertyValue<string>(nameof(Info8), ref fInfo8, value); }
        }
        string fInfo9;
        public string Info9
        {
            get { return fInfo9; }
            set { SetPropertyValue<string>(nameof(Info9), ref fInfo9, value); }
        }
        string fInfo10;
        public string Info10
        {
            get { return fInfo10; }
            set { SetPropertyValue<string>(nameof(Info10), ref fInfo10, value); }
        }

        int? fFK_Lohnstatus;
        /// <summary>
        /// FK_Lohnstatus, FK_Anstellungsstatus and FK_AnzLohnzahlungen are bare nullable numbers.
        /// Unlike the FK_ properties above, they hold no object, so XPO accepts any number here,
        /// including one that matches no row.
        /// </summary>
        public int? FK_Lohnstatus
        {
            get { return fFK_Lohnstatus; }
            set { SetPropertyValue<int?>(nameof(FK_Lohnstatus), ref fFK_Lohnstatus, value); }
        }
        int? fFK_Anstellungsstatus;
        public int? FK_Anstellungsstatus
        {
            get { return fFK_Anstellungsstatus; }
            set { SetPropertyValue<int?>(nameof(FK_Anstellungsstatus), ref fFK_Anstellungsstatus, value); }
        }
        int? fFK_AnzLohnzahlungen;
        public int? FK_AnzLohnzahlungen
        {
            get { return fFK_AnzLohnzahlungen; }
            set { SetPropertyValue<int?>(nameof(FK_AnzLohnzahlungen), ref fFK_AnzLohnzahlungen, value); }
        }
        /// <summary>
        /// Non-nullable, so a record saved without assignment stores DateTime.MinValue instead of
        /// null.
        /// </summary>
        DateTime fErfasstAm;
        public DateTime ErfasstAm
        {
            get { return fErfasstAm; }
            set { SetPropertyValue<DateTime>(nameof(ErfasstAm), ref fErfasstAm, value); }
        }
        string fErfasstVon;
        /// <summary>
        /// ErfasstVon, like the other audit fields, holds whatever a caller writes. Nothing in this
        /// class, AfterConstruction included, fills it in.
        /// </summary>
        public string ErfasstVon
        {
            get { return fErfasstVon; }
            set { SetPropertyValue<string>(nameof(ErfasstVon), ref fErfasstVon, value); }
        }
        DateTime? fModifiziertAm;
        /// <summary>
        /// Stays null until a caller sets it. Unlike ErfasstAm, it therefore has a real unset state
        /// instead of DateTime.MinValue.
        /// </summary>
        public DateTime? ModifiziertAm
        {
            get { return fModifiziertAm; }
            set { SetPropertyValue<DateTime?>(nameof(ModifiziertAm), ref fModifiziertAm, value); }
        }
        string fModifiziertVon;
        public string ModifiziertVon
        {
            get { return fModifiziertVon; }
            set { SetPropertyValue<string>(nameof(ModifiziertVon), ref fModifiziertVon, value); }
        }
        int? fnettoberechnung;
        /// <summary>
        /// nettoberechnung, nettoschluessel, nettolohnart and nettobetrag are four independent
        /// nullable values. No code here requires them to be set together or derives one from
        /// another.
        /// </summary>
        public int? nettoberechnung
        {
            get { return fnettoberechnung; }
            set { SetPropertyValue<int?>(nameof(nettoberechnung), ref fnettoberechnung, value); }
        }
        int? fnettoschluessel;
        public int? nettoschluessel
        {
            get { return fnettoschluessel; }
            set { SetPropertyValue<int?>(nameof(nettoschluessel), ref fnettoschluessel, value); }
        }
        int? fnettolohnart;
        public int? nettolohnart
        {
            get { return fnettolohnart; }
            set { SetPropertyValue<int?>(nameof(nettolohnart), ref fnettolohnart, value); }
        }
        double? fnettobetrag;
        public double? nettobetrag
        {
            get { return fnettobetrag; }
            set { SetPropertyValue<double?>(nameof(nettobetrag), ref fnettobetrag, value); }
        }
        sal_einstufungen ffk_einstufung;
        /// <summary>
        /// Lower-case name, but the same hand-written setter as the other references: the change is
        /// raised under the name fk_einstufung only when a different instance is assigned.
        /// </summary>
        public sal_einstufungen fk_einstufung
        {
            get { return ffk_einstufung; }
            set
            {
                sal_einstufungen oldValue = ffk_einstufung;
                if (ReferenceEquals(oldValue, value))
                    return;
                ffk_einstufung = value;
                OnChanged(nameof(fk_einstufung), oldValue, value);
            }
        }
        sal_mitarbeiter ffk_mitarbeiter;
        /// <summary>
        /// Reference to a sal_mitarbeiter object with no Association, so setting it does not add
        /// this record to any collection on that object.
        /// </summary>
        public sal_mitarbeiter fk_mitarbeiter
        {
            get { return ffk_mitarbeiter; }
            set
            {
                sal_mitarbeiter oldValue = ffk_mitarbeiter;
                if (ReferenceEquals(oldValue, value))
                    return;
                ffk_mitarbeiter = value;
                OnChanged(nameof(fk_mitarbeiter), oldValue, value);
            }
        }
        /// <summary>
        /// Nullable int flag. Null, 0 and other values are all storable, so checks must say which
        /// values they accept.
        /// </summary>
        int? faustrittaufheben;
        public int? austrittaufheben
        {
            get { return faustrittaufheben; }
            set { SetPropertyValue<int?>(nameof(austrittaufheben), ref faustrittaufheben, value); }
        }
        string fbemerkungen;
        public string bemerkungen
        {
            get { return fbemerkungen; }
            set { SetPropertyValue<string>(nameof(bemerkungen), ref fbemerkungen, value); }
        }
        int? fStelleSortierung;
        /// <summary>
        /// The non-persistent hauptstelle is derived from this value: null gives null == 1, which
        /// is false, so 0; 1 gives 1; 2 gives 0. A change here is raised only under
        /// StelleSortierung, not hauptstelle, and although hauptstelle is typed int? it never
        /// returns null.
        /// </summary>
        public int? StelleSortierung
        {
            get { return fStelleSortierung; }
            set { SetPropertyValue<int?>(nameof(StelleSortierung), ref fStelleSortierung, value); }
        }
        /// <summary>
        /// Main-position flag under the name the import code uses: 1 for the position sorted
        /// first (StelleSortierung 1, see MitarbeiterStelle.SetSortingAndHaupStelle), else 0.
        /// </summary>
        [NonPersistent]
        public int? hauptstelle => StelleSortierung == 1 ? 1 : 0;
        double? fJahreslohn;
        public double? Jahreslohn
        {
            get { return fJahreslohn; }
            set { SetPropertyValue<double?>(nameof(Jahreslohn), ref fJahreslohn, value); }
        }
        /// <summary>
        /// The fields from here to ffk_gesperrtgrund are declared ahead of their properties. Each
        /// still reaches storage only through its property's SetPropertyValue.
        /// </summary>
        string fArbeitsortZusatz;
        string fgesperrtgrund;
        /// <summary>
        /// fromdate is nullable but todate is not. An unset todate is DateTime.MinValue and would
        /// sort before any real fromdate, so range checks must handle that value.
        /// </summary>
        DateTime? ffromdate;
        DateTime ftodate;
        /// <summary>
        /// insertdate, insertuser and insertmachine are kept separately from ErfasstAm and
        /// ErfasstVon. Nothing here fills either group or keeps them in step.
        /// </summary>
        DateTime? finsertdate;
        string finsertuser;
        string finsertmachine;
        /// <summary>
        /// Lock state is a nullable int, kept apart from the free-text reason and the reason key
        /// below; the three are set independently and nothing here keeps them consistent.
        /// </summary>
        int? fgesperrt;
        int? ffk_gesperrtgrund;
        public string ArbeitsortZusatz
        {
            get { return fArbeitsortZusatz; }
            set { SetPropertyValue<string>(nameof(ArbeitsortZusatz), ref fArbeitsortZusatz, value); }
        }
        public string gesperrtgrund
        {
            get { return fgesperrtgrund; }
            set { SetPropertyValue<string>(nameof(gesperrtgrund), ref fgesperrtgrund, value); }
        }
        public DateTime? fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue<DateTime?>(nameof(fromdate), ref ffromdate, value); }
        }
        public DateTime todate
        {
            get { return ftodate; }
            set { SetPropertyValue<DateTime>(nameof(todate), ref ftodate, value); }
        }
        public DateTime? insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue<DateTime?>(nameof(insertdate), ref finsertdate, value); }
        }
        public string insertuser
        {
            get { return finsertuser; }
            set { SetPropertyValue<string>(nameof(insertuser), ref finsertuser, value); }
        }
        public string insertmachine
        {
            get { return finsertmachine; }
            set { SetPropertyValue<string>(nameof(insertmachine), ref finsertmachine, value); }
        }
        public int? gesperrt
        {
            get { return fgesperrt; }
            set { SetPropertyValue<int?>(nameof(gesperrt), ref fgesperrt, value); }
        }
        public int? fk_gesperrtgrund
        {
            get { return ffk_gesperrtgrund; }
            set { SetPropertyValue<int?>(nameof(fk_gesperrtgrund), ref ffk_gesperrtgrund, value); }
        }
        int? fBeschaeftigungsmonate;
        public int? Beschaeftigungsmonate
        {
            get { return fBeschaeftigungsmonate; }
            set { SetPropertyValue<int?>(nameof(Beschaeftigungsmonate), ref fBeschaeftigungsmonate, value); }
        }
        /// <summary>
        /// Plain int id, not an object reference, so XPO neither loads nor checks the referenced
        /// row.
        /// </summary>
        int? ffk_lohnlaufvorgetragen;
        public int? fk_lohnlaufvorgetragen
        {
            get { return ffk_lohnlaufvorgetragen; }
            set { SetPropertyValue<int?>(nameof(fk_lohnlaufvorgetragen), ref ffk_lohnlaufvorgetragen, value); }
        }
        /// <summary>
        /// Nullable int, while VonStatistikAusschliessen below is a plain bool defaulting to false;
        /// the two exclusion flags therefore differ in how "unset" is stored.
        /// </summary>
        int? fVonNLAAusschliessen;
        public int? VonNLAAusschliessen
        {
            get { return fVonNLAAusschliessen; }
            set { SetPropertyValue<int?>(nameof(VonNLAAusschliessen), ref fVonNLAAusschliessen, value); }
        }
        bool fVonStatistikAusschliessen;
        public bool VonStatistikAusschliessen
        {
            get { return fVonStatistikAusschliessen; }
            set { SetPropertyValue<bool>(nameof(VonStatistikAusschliessen), ref fVonStatistikAusschliessen, value); }
        }
        double? fWochenstunden;
        /// <summary>
        /// Wochenstunden, Stelle_Pensum and AnzahlLektionen are stored independently. No code here
        /// computes one from the others or checks that they agree.
        /// </summary>
        public double? Wochenstunden
        {
            get { return fWochenstunden; }
            set { SetPropertyValue<double?>(nameof(Wochenstunden), ref fWochenstunden, value); }
        }
        double? fAnzahlLektionen;
        /// <summary>
        /// Number of lessons per week. 
        /// </summary>
        public double? AnzahlLektionen
        {
            get { return fAnzahlLektionen; }
            set { SetPropertyValue<double?>(nameof(AnzahlLektionen), ref fAnzahlLektionen, value); }
        }
        /// <summary>
        /// Use this constructor for every object taken from a session other than the default one.
        /// XPO does not let an object reference persistent objects that belong to a different
        /// session.
        /// </summary>
        public sal_xxmitarbeiterstelle(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Objects built here belong to Session.DefaultSession. Giving them references to objects
        /// loaded in another session fails, so keep this for code that works only with the default
        /// session.
        /// </summary>
        public sal_xxmitarbeiterstelle()
            : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls this only for newly created objects, not for objects loaded from the database.
        /// Defaults for new position records belong here, after the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            // The base call must stay first so XPO finishes its own setup before any defaults are
            // assigned. At present nothing follows it, so new records start with every field at
            // its type default.
            base.AfterConstruction();
        }

    }

    /// <summary>
    /// Per-payroll-run copy of sal_xxmitarbeiterstelle. Its fields mirror the live record one to
    /// one, plus the link to the run and the number of the source position. Changing a field type
    /// here without the same change on the live class breaks copying between them.
    /// </summary>
    public class sal_xxmitarbeiterstelle_h : BaseMDO<int>
    {
        int fkey_xxmitarbeiterstelle_h;
        /// <summary>
        /// KeyAttribute(true) asks XPO to generate the key when the object is saved, unlike the
        /// caller-assigned key of the live class. A new copy reads 0 here until it is committed.
        /// </summary>
        [DevExpress.Xpo.KeyAttribute(true)]
        public int key_xxmitarbeiterstelle_h
        {
            get { return fkey_xxmitarbeiterstelle_h; }
            set { SetPropertyValue<int>(nameof(key_xxmitarbeiterstelle_h), ref fkey_xxmitarbeiterstelle_h, value); }
        }
        /// <summary>
        /// The source position is held as a plain int, not a reference. Deleting or rekeying the
        /// live record does not touch existing history rows, and no constraint guarantees the
        /// number still exists.
        /// </summary>
        int fFK_MaStelle;
        /// <summary>
        /// Typed int, not int?, so a copy saved without this value stores 0 rather than null.
        /// </summary>
        public int FK_MaStelle
        {
            get { return fFK_MaStelle; }
            set { SetPropertyValue<int>(nameof(FK_MaStelle), ref fFK_MaStelle, value); }
        }
        /// <summary>
        /// Run this copy belongs to. Same early-return setter as the other references: reassigning
        /// the same run instance raises no change.
        /// </summary>
        sal_firmaLohnlaeufe ffk_lohnlauf;
        public sal_firmaLohnlaeufe fk_lohnlauf
        {
            get { return ffk_lohnlauf; }
            set
            {
                sal_firmaLohnlaeufe oldValue = ffk_lohnlauf;
                if (ReferenceEquals(oldValue, value))
                    return;
                ffk_lohnlauf = value;
                OnChanged(nameof(fk_lohnlauf), oldValue, value);
            }
        }
        /// <summary>
        /// From here on, the fields match the live class by name and type. The copy has no
        /// sal_burstelle collection and no hauptstelle property.
        /// </summary>
        bool? _ahvFreeAmountRenounced;
        public bool? AhvFreeAmountRenounced
        {
            get { return _ahvFreeAmountRenounced; }
            set { SetPropertyValue<bool?>(nameof(AhvFreeAmountRenounced), ref _ahvFreeAmountRenounced, value); }
        }
        string ffibuFreeText;
        public string FibuFreeText
        {
            get { return ffibuFreeText; }
            set { SetPropertyValue<string>(nameof(FibuFreeText), ref ffibuFreeText, value); }
        }
        sal_mitarbeitereinaustritt fFK_EinAustritt;
        /// <summary>
        /// The copy holds a reference to the same sal_mitarbeitereinaustritt object, not a snapshot
        /// of its fields. Later edits to that object show through the copy; only the choice of
        /// object is kept fixed.
        /// </summary>
        public sal_mitarbeitereinaustritt FK_EinAustritt
        {
            get { return fFK_EinAustritt; }
            set
            {
                sal_mitarbeitereinaustritt oldValue = fFK_EinAustritt;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_EinAustritt = value;
                OnChanged(nameof(FK_EinAustritt), oldValue, value);
            }
        }
        sal_Stellen fFK_Stelle;
        /// <summary>
        /// As with FK_EinAustritt, the referenced sal_Stellen object must come from this copy's
        /// session for the assignment to be accepted.
        /// </summary>
        public sal_Stellen FK_Stelle
        {
            get { return fFK_Stelle; }
            set
            {
                sal_Stellen oldValue = fFK_Stelle;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Stelle = value;
                OnChanged(nameof(FK_Stelle), oldValue, value);
            }
        }
        int? fVorgabe_Stelle;
        public int? Vorgabe_Stelle
        {
            get { return fVorgabe_Stelle; }
            set { SetPropertyValue<int?>(nameof(Vorgabe_Stelle), ref fVorgabe_Stelle, value); }
        }
        int _workingType;
        public int WorkingType
        {
            get { return _workingType; }
            set { SetPropertyValue<int>(nameof(WorkingType), ref _workingType, value); }
        }
        bool _aHVGemeldet;
        public bool AHVGemeldet
        {
            get { return _aHVGemeldet; }
            set { SetPropertyValue<bool>(nameof(AHVGemeldet), ref _aHVGemeldet, value); }
        }
        int? fStelle_Aktiv;
        /// <summary>
        /// Copied like any other int?. A null in the live record must stay null here so readers of
        /// the copy see the same three states.
        /// </summary>
        public int? Stelle_Aktiv
        {
            get { return fStelle_Aktiv; }
            set { SetPropertyValue<int?>(nameof(Stelle_Aktiv), ref fStelle_Aktiv, value); }
        }
        sal_funktionen fFK_Funktion;
        public sal_funktionen FK_Funktion
        {
            get { return fFK_Funktion; }
            set
            {
                sal_funktionen oldValue = fFK_Funktion;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Funktion = value;
                OnChanged(nameof(FK_Funktion), oldValue, value);
            }
        }
        sal_fuehrungsfunktionen fFK_FFunktion;
        public sal_fuehrungsfunktionen FK_FFunktion
        {
            get { return fFK_FFunktion; }
            set
            {
                sal_fuehrungsfunktionen oldValue = fFK_FFunktion;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_FFunktion = value;
                OnChanged(nameof(FK_FFunktion), oldValue, value);
            }
        }
        sal_abteilungen fFK_Abteilung;
        public sal_abteilungen FK_Abteilung
        {
            get { return fFK_Abteilung; }
            set
            {
                sal_abteilungen oldValue = fFK_Abteilung;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Abteilung = value;
                OnChanged(nameof(FK_Abteilung), oldValue, value);
            }
        }
        DateTime? fStelle_Eintritt;
        /// <summary>
        /// Entry and exit dates are copied as plain values. Later changes to the live record do not
        /// reach an existing copy.
        /// </summary>
        public DateTime? Stelle_Eintritt
        {
            get { return fStelle_Eintritt; }
            set { SetPropertyValue<DateTime?>(nameof(Stelle_Eintritt), ref fStelle_Eintritt, value); }
        }
        DateTime? fStelle_Austritt;
        public DateTime? Stelle_Austritt
        {
            get { return fStelle_Austritt; }
            set { SetPropertyValue<DateTime?>(nameof(Stelle_Austritt), ref fStelle_Austritt, value); }
        }
        sal_austrittsgruende fFK_Austrittsgrund;
        public sal_austrittsgruende FK_Austrittsgrund
        {
            get { return fFK_Austrittsgrund; }
            set
            {
                sal_austrittsgruende oldValue = fFK_Austrittsgrund;
                if (ReferenceEquals(oldValue, value))
                    return;
                fFK_Austrittsgrund = value;
                OnChanged(nameof(FK_Austrittsgrund), oldValue, value);
            }
        }
        double? fStelle_Pensum;
        public double? Stelle_Pensum
        {
            get { return fStelle_Pensum; }
            set { SetPropertyValue<double?>(nameof(Stelle_Pensum), ref fStelle_Pensum, value); }
        }
        string fInfo1;
        /// <summary>
        /// The ten Info columns must each be assigned when a copy is made; they are not filled as a
        /// group.
        /// </summary>
        public string Info1
        {
            get { return fInfo1; }
            set { SetPropertyValue<string>(nameof(Info1), ref fInfo1, value); }
        }
        string fInfo2;
        public string Info2
        {
            get { return fInfo2; }
            set { SetPropertyValue<string>(nameof(Info2), ref fInfo2, value); }
        }
        string fInfo3;
        public string Info3
        {
            get { return fInfo3; }
            set { SetPropertyValue<string>(nameof(Info3), ref fInfo3, value); }
        }
        string fInfo4;
        public string Info4
        {
            get { return fInfo4; }
            set { SetPropertyValue<string>(nameof(Info4), ref fInfo4, value); }
        }
        string fInfo5;
        public string Info5
        {
            get { return fInfo5; }
            set { SetPropertyValue<string>(nameof(Info5), ref fInfo5, value); }
        }
        string fInfo6;
        public string Info6
        {
            get { return fInfo6; }
            set { SetPropertyValue<string>(nameof(Info6), ref fInfo6, value); }
        }
        string fInfo7;
        public string Info7
        {
            get { return fInfo7; }
            set { SetPropertyValue<string>(nameof(Info7), ref fInfo7, value); }
        }
        string fInfo8;
        public string Info8
        {
            get { return fInfo8; }
            set { SetPropertyValue<string>(nameof(Info8), ref fInfo8, value); }
        }
        string fInfo9;
        public string Info9
        {
            get { return fInfo9; }
            set { SetPropertyValue<string>(nameof(Info9), ref fInfo9, value); }
        }
        string fInfo10;
        public string Info10
        {
            get { return fInfo10; }
            set { SetPropertyValue<string>(nameof(Info10), ref fInfo10, value); }
        }
        int? fFK_Lohnstatus;
        public int? FK_Lohnstatus
        {
            get { return fFK_Lohnstatus; }
            set { SetPropertyValue<int?>(nameof(FK_Lohnstatus), ref fFK_Lohnstatus, value); }
        }
        int? fFK_Anstellungsstatus;
        public int? FK_Anstellungsstatus
        {
            get { return fFK_Anstellungsstatus; }
            set { SetPropertyValue<int?>(nameof(FK_Anstellungsstatus), ref fFK_Anstellungsstatus, value); }
        }
        int? fFK_AnzLohnzahlungen;
        public int? FK_AnzLohnzahlungen
        {
            get { return fFK_AnzLohnzahlungen; }
            set { SetPropertyValue<int?>(nameof(FK_AnzLohnzahlungen), ref fFK_AnzLohnzahlungen, value); }
        }
        DateTime fErfasstAm;
        /// <summary>
        /// Holds whatever the caller copies, usually the live record's value. Nothing here stamps
        /// the time at which the copy itself was made.
        /// </summary>
        public DateTime ErfasstAm
        {
            get { return fErfasstAm; }
            set { SetPropertyValue<DateTime>(nameof(ErfasstAm), ref fErfasstAm, value); }
        }
        string fErfasstVon;
        public string ErfasstVon
        {
            get { return fErfasstVon; }
            set { SetPropertyValue<string>(nameof(ErfasstVon), ref fErfasstVon, value); }
        }
        DateTime? fModifiziertAm;
        public DateTime? ModifiziertAm
        {
            get { return fModifiziertAm; }
            set { SetPropertyValue<DateTime?>(nameof(ModifiziertAm), ref fModifiziertAm, value); }
        }
        string fModifiziertVon;
        public string ModifiziertVon
        {
            get { return fModifiziertVon; }
            set { SetPropertyValue<string>(nameof(ModifiziertVon), ref fModifiziertVon, value); }
        }
        int? fnettoberechnung;
        public int? nettoberechnung
        {
            get { return fnettoberechnung; }
            set { SetPropertyValue<int?>(nameof(nettoberechnung), ref fnettoberechnung, value); }
        }
        int? fnettoschluessel;
        public int? nettoschluessel
        {
            get { return fnettoschluessel; }
            set { SetPropertyValue<int?>(nameof(nettoschluessel), ref fnettoschluessel, value); }
        }
        int? fnettolohnart;
        public int? nettolohnart
        {
            get { return fnettolohnart; }
            set { SetPropertyValue<int?>(nameof(nettolohnart), ref fnettolohnart, value); }
        }
        double? fnettobetrag;
        public double? nettobetrag
        {
            get { return fnettobetrag; }
            set { SetPropertyValue<double?>(nameof(nettobetrag), ref fnettobetrag, value); }
        }
        sal_einstufungen ffk_einstufung;
        public sal_einstufungen fk_einstufung
        {
            get { return ffk_einstufung; }
            set
            {
                sal_einstufungen oldValue = ffk_einstufung;
                if (ReferenceEquals(oldValue, value))
                    return;
                ffk_einstufung = value;
                OnChanged(nameof(fk_einstufung), oldValue, value);
            }
        }
        sal_mitarbeiter ffk_mitarbeiter;
        /// <summary>
        /// Reference to the sal_mitarbeiter object. Reassigning the same instance raises no change,
        /// just as on the live class.
        /// </summary>
        public sal_mitarbeiter fk_mitarbeiter
        {
            get { return ffk_mitarbeiter; }
            set
            {
                sal_mitarbeiter oldValue = ffk_mitarbeiter;
                if (ReferenceEquals(oldValue, value))
                    return;
                ffk_mitarbeiter = value;
                OnChanged(nameof(fk_mitarbeiter), oldValue, value);
            }
        }
        int? faustrittaufheben;
        public int? austrittaufheben
        {
            get { return faustrittaufheben; }
            set { SetPropertyValue<int?>(nameof(austrittaufheben), ref faustrittaufheben, value); }
        }
        string fbemerkungen;
        public string bemerkungen
        {
            get { return fbemerkungen; }
            set { SetPropertyValue<string>(nameof(bemerkungen), ref fbemerkungen, value); }
        }
        int? fStelleSortierung;
        /// <summary>
        /// This class has no hauptstelle, so code reading a copy must compare StelleSortierung with
        /// 1 itself. Null and 2 both count as not first.
        /// </summary>
        public int? StelleSortierung
        {
            get { return fStelleSortierung; }
            set { SetPropertyValue<int?>(nameof(StelleSortierung), ref fStelleSortierung, value); }
        }
        double? fJahreslohn;
        public double? Jahreslohn
        {
            get { return fJahreslohn; }
            set { SetPropertyValue<double?>(nameof(Jahreslohn), ref fJahreslohn, value); }
        }
        string fArbeitsortZusatz;
        string fgesperrtgrund;
        DateTime? ffromdate;
        /// <summary>
        /// Non-nullable like the live record, so an uncopied todate stays DateTime.MinValue.
        /// </summary>
        DateTime ftodate;
        DateTime? finsertdate;
        string finsertuser;
        string finsertmachine;
        /// <summary>
        /// gesperrt, gesperrtgrund and fk_gesperrtgrund are copied independently, so a copy keeps
        /// whatever combination the live record had.
        /// </summary>
        int? fgesperrt;
        int? ffk_gesperrtgrund;
        public string ArbeitsortZusatz
        {
            get { return fArbeitsortZusatz; }
            set { SetPropertyValue<string>(nameof(ArbeitsortZusatz), ref fArbeitsortZusatz, value); }
        }
        public string gesperrtgrund
        {
            get { return fgesperrtgrund; }
            set { SetPropertyValue<string>(nameof(gesperrtgrund), ref fgesperrtgrund, value); }
        }
        public DateTime? fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue<DateTime?>(nameof(fromdate), ref ffromdate, value); }
        }
        public DateTime todate
        {
            get { return ftodate; }
            set { SetPropertyValue<DateTime>(nameof(todate), ref ftodate, value); }
        }
        public DateTime? insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue<DateTime?>(nameof(insertdate), ref finsertdate, value); }
        }
        public string insertuser
        {
            get { return finsertuser; }
            set { SetPropertyValue<string>(nameof(insertuser), ref finsertuser, value); }
        }
        public string insertmachine
        {
            get { return finsertmachine; }
            set { SetPropertyValue<string>(nameof(insertmachine), ref finsertmachine, value); }
        }
        public int? gesperrt
        {
            get { return fgesperrt; }
            set { SetPropertyValue<int?>(nameof(gesperrt), ref fgesperrt, value); }
        }
        public int? fk_gesperrtgrund
        {
            get { return ffk_gesperrtgrund; }
            set { SetPropertyValue<int?>(nameof(fk_gesperrtgrund), ref ffk_gesperrtgrund, value); }
        }
        int? fBeschaeftigungsmonate;
        public int? Beschaeftigungsmonate
        {
            get { return fBeschaeftigungsmonate; }
            set { SetPropertyValue<int?>(nameof(Beschaeftigungsmonate), ref fBeschaeftigungsmonate, value); }
        }
        int? ffk_lohnlaufvorgetragen;
        /// <summary>
        /// A bare number, whereas fk_lohnlauf above is an object reference. The two are set
        /// independently, and nothing here relates them.
        /// </summary>
        public int? fk_lohnlaufvorgetragen
        {
            get { return ffk_lohnlaufvorgetragen; }
            set { SetPropertyValue<int?>(nameof(fk_lohnlaufvorgetragen), ref ffk_lohnlaufvorgetragen, value); }
        }
        int? fVonNLAAusschliessen;
        public int? VonNLAAusschliessen
        {
            get { return fVonNLAAusschliessen; }
            set { SetPropertyValue<int?>(nameof(VonNLAAusschliessen), ref fVonNLAAusschliessen, value); }
        }
        bool fVonStatistikAusschliessen;
        public bool VonStatistikAusschliessen
        {
            get { return fVonStatistikAusschliessen; }
            set { SetPropertyValue<bool>(nameof(VonStatistikAusschliessen), ref fVonStatistikAusschliessen, value); }
        }
        double? fWochenstunden;
        public double? Wochenstunden
        {
            get { return fWochenstunden; }
            set { SetPropertyValue<double?>(nameof(Wochenstunden), ref fWochenstunden, value); }
        }
        double? fAnzahlLektionen;
        /// <summary>
        /// Number of lessons per week. 
        /// </summary>
        public double? AnzahlLektionen
        {
            get { return fAnzahlLektionen; }
            set { SetPropertyValue<double?>(nameof(AnzahlLektionen), ref fAnzahlLektionen, value); }
        }

        /// <inheritdoc/>
        public override int Id
        {
            // Id reads and writes the generated key, so it is 0 before the first save. Setting Id
            // goes through the key setter and raises the change under key_xxmitarbeiterstelle_h.
            get => key_xxmitarbeiterstelle_h;
            set => key_xxmitarbeiterstelle_h = value;
        }
        /// <summary>
        /// Create copies in the session that loaded the source record and the run, so that
        /// fk_lohnlauf, FK_Stelle and the other references can be assigned from objects in that
        /// session.
        /// </summary>
        public sal_xxmitarbeiterstelle_h(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Bound to Session.DefaultSession. A copy made here cannot reference a run or position
        /// loaded in another session.
        /// </summary>
        public sal_xxmitarbeiterstelle_h()
            : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// Called only for new history copies, never when rows are loaded, so field values come
        /// from whoever copies them from the live record.
        /// </summary>
        public override void AfterConstruction()
        {
            // The base call stays first. No defaults follow it, so every field of a new copy keeps
            // its type default until the copying code assigns it.
            base.AfterConstruction();
        }

    }
}
