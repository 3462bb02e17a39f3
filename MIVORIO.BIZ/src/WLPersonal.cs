/*
 * Copies the employees marked in a staging table of the older payroll system into the payroll
 * application's own records. MarkiereAlle or CheckNoExists set the Check flag on staging rows, and
 * GetWinLohnPers reads the flagged rows. SchreibeSelektiertePersonen walks those rows, raises
 * ProgressVal and passes each personnel number on to UpdatePerson. UpdatePerson reads the person's
 * fields through objects from WinLohn.log and writes employee, address, position, salary fields,
 * children, family allowance fund and payment records in a fixed order, appending a readable line
 * per step to a shared StringBuilder. Place, bank, salutation and nationality lookups use the
 * static dictionaries in GlobalDataCollection.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WL32;
using NLog;
using StructureMap;
using System.Xml.Serialization;

namespace MIVORIO.BIZ
{
    //**************************************************************************
    // WL-Personal in ein zwischen Format für SMH-Personaldaten
    //**************************************************************************

    [AlwaysUnique]
    public class WLPersonal
    {
        /// <summary>
        /// Carries one staging row from GetWinLohnPers to SchreibeSelektiertePersonen. In this
        /// class only Name, Vorname and PersNr are ever filled, and only PersNr drives the import,
        /// so the other fields keep their defaults.
        /// </summary>
        public class PersStruct
        {
            public int        Mitarbeiter_ID;       // Schlüssel
            public string     PersNr;               // Personal-Nr
            public string     Name;                 // Name
            public string     Vorname;              // Vorname(n)
            public string     Kuerzel;              // Abkürzung
            public int?      Titel;                 // Titel
            public DateTime   GebDatum;             // Geburtsdatum
            public string     AHVNr;                // AHV-Nummer
            public string     SozVersNr;            // Sozialversicherungsnummer
            public byte[]     Bild;                   // Bild des Mitarbeiters
            public int?      Anrede_ID;            // Key Anrede
            public string     PersNr2;              // 2. Personal-Nr
            public string     PersNr3;              // 3. Personal-Nr
            public DateTime? TechEintritt;          // Erstes Arbeitsdatum
            public string     PersInfo1;            // Personalinfo 1
            public string     PersInfo2;            // Personalinfo 2
            public string     PersInfo3;            // Personalinfo 3
            public string     PersInfo4;            // Personalinfo 4
            public string     PersInfo5;            // Personalinfo 5
            public string     PersInfo6;          // Personalinfo 6
            public bool       Maennlich;            // Männlich = True
            public bool       Nebenerwerb;          // Nebenerwerb
            public int?      Fak_ID;               // Key Familienausgleichskasse
            public int?      QstLohnCode_ID;       // QST-Lohncode Key
            public bool AlleinErziehend;

            /// <summary>
            /// Starts Mitarbeiter_ID at -1 and Bild at null; GetWinLohnPers never overwrites
            /// either.
            /// </summary>
            public PersStruct()
            {
                Mitarbeiter_ID = -1;
                Bild = null;
            }
        }
    
        /// <summary>
        /// Raised once per selected person before that person is imported, with the total count,
        /// the 1-based position and "Name Vorname", so a caller can drive a progress display.
        /// </summary>
        public event ProgressValue ProgressVal;
        public delegate void ProgressValue(int iMax, int iAkt, string NameVorname);    
        /// <summary>
        /// These collaborators are injected and used by UpdatePerson. The position DAO finds and
        /// saves the first position, the canton DAO supplies the map for the FAK log line, and the
        /// employee and wage-code history DAOs create the first history entry after the final save.
        /// </summary>
        private readonly LohncodeHistory _lohncodeHistoryDao;
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        private readonly KantonDao _kantonDao;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Create layout template for importnig employees from winlohn
        /// </summary>
        /// <param name="mitarbeiterStelleDao">Transient, always use container</param>
        /// <param name="kantonDao">Transient, always use container</param>
        public WLPersonal(MitarbeiterStelle mitarbeiterStelleDao, KantonDao kantonDao, Mitarbeiter mitarbeiterDao, LohncodeHistory lohncodeHistoryDao)
        {
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _kantonDao = kantonDao;
            _mitarbeiterDao = mitarbeiterDao;
            _lohncodeHistoryDao = lohncodeHistoryDao;
        }


        /// <summary>
        /// Sets the Check flag on every staging row to wert and persists them with one
        /// Session.Save. Afterwards GetWinLohnPers returns all rows (true) or none (false).
        /// </summary>
        public void MarkiereAlle(bool wert)
        {
            var wlCol = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPers)));

            foreach (WinlohnPers pers in wlCol)
            {
                pers.Check = wert;
                wlCol.Add(pers);
            }
            XpoDefault.Session.Save(wlCol);
        }
        /// <summary>
        /// Status vorhanden einer Person von SMH prüfen
        /// </summary>
        public void CheckNoExists()
        {
            // Flags for import exactly those staging rows whose PersNr has no sal_mitarbeiter yet,
            // and unflags the rest. It runs one query per staging row through the default session.
            var wlCol = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPers)));


            foreach (WinlohnPers pers in wlCol)
            {
                var emCol = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_mitarbeiter)))
                {
                    Criteria = new BinaryOperator("PersNr", pers.PersNr)
                };
                // A count of 0 means the person is new, so Check becomes true; any existing match
                // clears Check.
                pers.Check = emCol.Count <= 0;
                wlCol.Add(pers);
            }
            XpoDefault.Session.Save(wlCol);
        }

        /// <summary>
        /// Resolves a postal code and place name to a key of GlobalDataCollection.dictPLZOrt and
        /// returns -1 when nothing fits. Stored values are trimmed before comparing, but the input
        /// strings are compared as given, case-sensitively, through CompareTo.
        /// </summary>
        public static int PLZOrt(string plz, string ort)
        {

            foreach (var pair in GlobalDataCollection.dictPLZOrt)
            {
                var v = pair.Value;
                if (v != null && plz.CompareTo(Helper.SecureTrim(v.plz)) == 0 && ort.CompareTo(Helper.SecureTrim(v.ort)) == 0)
                {
                    return pair.Key;
                }
            }

            // Suche nach PLZ und erstem Buchstaben vom Ort
            foreach (var pair in GlobalDataCollection.dictPLZOrt)
            {
                // This pass handles a place written differently: it needs the same postal code and
                // the same first character. For example, "3000" with "Bern" fails the exact pass
                // against a stored "3000" / "Bern 1" but matches here on "B". Both place names
                // must be non-empty, and the first entry in dictionary order wins.
                var v = pair.Value;
                if (v != null
                    && plz.CompareTo(Helper.SecureTrim(v.plz)) == 0
                    && !string.IsNullOrEmpty(v.ort)
                    && !string.IsNullOrEmpty(ort)
                    && ort.Substring(0, 1) == v.ort.Substring(0, 1))
                {
                    return pair.Key;
                }
            }

            // Ort mit unterschiedlicher Schreibweise in SMH
            foreach (var pair in GlobalDataCollection.dictPLZOrt)
            {
                var v = pair.Value;
                if (v != null && plz.CompareTo(Helper.SecureTrim(v.plz)) == 0 && ort.CompareTo(Helper.SecureTrim(v.ort)) == 0)
                {
                    return pair.Key;
                }
            }
            // -1 is the not-found value that UpdatePerson tests to write
            // FehlerPLZOrtNichtGefunden.
            return -1;
        }

        /// <summary>
        /// Finds a bank in GlobalDataCollection.dictClearing by clearing number. It first prefers
        /// an entry whose place equals ort exactly, then one whose place shares ort's first
        /// character. An empty or null clearing returns -1 at once. Numbers are compared as
        /// integers, so "0700" matches a stored "700". A non-numeric clearing or bcnummer throws
        /// FormatException, which UpdatePerson treats as a clearing that was not found.
        /// </summary>
        public static int BankClearing(string clearing, string ort)
        {
            int res = -1;
            if (string.IsNullOrEmpty(clearing))
                return res;

            // Clearingnr und Ort
            foreach (var pair in GlobalDataCollection.dictClearing)
            {
                var bcnr = Convert.ToInt32(clearing);
                var v = pair.Value;
                if (v.ort != null && Convert.ToInt32(v.bcnummer) == bcnr && ort.CompareTo(v.ort) == 0)
                {
                    return pair.Key;
                }
            }
            // Clearingnr
            foreach (var pair in GlobalDataCollection.dictClearing)
            {
                var bcnr = Convert.ToInt32(clearing);
                var v = pair.Value;
                if (Convert.ToInt32(v.bcnummer) == bcnr)
                {
                    // When the number matches but no place does, the method falls back to the
                    // key_bank of the last entry carrying this number. It returns -1 only if no
                    // entry has the clearing number at all.
                    res = v.key_bank; // clearing found, but not ort
                    // lets check the first letter

                    if (!string.IsNullOrEmpty(ort) && v.ort != null && !string.IsNullOrEmpty(v.ort) && ort.Substring(0, 1) == v.ort.Substring(0, 1))
                    {
                        return pair.Key;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Alle gewählten Personen von WinLohn nach SMH schreiben
        /// </summary>
        public void SchreibeSelektiertePersonen(bool NurNeue, StringBuilder sb)
        {

            // Only rows flagged Check are read, so MarkiereAlle or CheckNoExists must run first to
            // choose who is imported.
            var wlpersList = GetWinLohnPers();

            int i = 0;

            foreach (var w in wlpersList)
            {
                // Progress fires before the skip test, so skipped persons still advance the
                // counter.
                ProgressVal?.Invoke(wlpersList.Count(), ++i, Helper.SecureTrim(w.Name) + " " + Helper.SecureTrim(w.Vorname));

                // With NurNeue set, anyone whose PersNr Mitarbeiter.FindPersNr already finds is
                // skipped. Without it, existing employees are updated by UpdatePerson as well.
                if (NurNeue && Mitarbeiter.FindPersNr(w.PersNr))
                {
                    Logger.Debug($"Person {w.PersNr} ist nicht neu oder wurde nicht gefunden, skip");
                    continue;
                }
                NewOrUpdate(w, sb);
            }
        }

        /// <summary>
        /// Person erfassen oder aktualisieren je nach Status im SMH
        /// </summary>
        /// <param name="pers">dbs structure von winlohnadress</param>
        public void NewOrUpdate(PersStruct pers, StringBuilder sb)
        {
            // Only PersNr is passed on; UpdatePerson reloads everything from the older system, so
            // the other PersStruct fields play no part.
            UpdatePerson(pers.PersNr, sb);
        }

        /// <summary>
        /// Personaldaten holen und in die SMH schreiben
        /// </summary>
        /// <param name="pers"></param>
        public void UpdatePerson(string pers, StringBuilder sb)
        {

            // Object 1 of WinLohn.log is cast to IOlePers, and FindRecord positions it on this
            // person. All later GetTFeld, GetNFeld and GetDFeld calls on iolepers read that
            // record.
            var iolepers = (IOlePers)WinLohn.log.GetObject(1);

            if (iolepers.FindRecord(pers, 0))
            {
                Logger.Debug("Getting data for person " + pers);
                /*  Person in SMH speichern; Person ggf aktualisieren */
                var mitarbeiter = Bootstrapper.GetInstance<Mitarbeiter>();
                // Starts from the struct Mitarbeiter.Data returns for this personnel number, so
                // fields not set below keep whatever it already holds.
                var mitstruct = Mitarbeiter.Data(pers);
                try
                {
                    mitstruct.PersNr = pers;
                    
                    mitstruct.Name = iolepers.GetTFeld(2);
                    mitstruct.Vorname = iolepers.GetTFeld(3);
                    // This line is written before any save, so a later failure still shows in the
                    // log which person it concerned.
                    sb.AppendLine(Helper.SecureTrim(pers) + " " + Helper.SecureTrim(mitstruct.Name) + ", " + Helper.SecureTrim(mitstruct.Vorname));

                    try
                    {
                        // GetDFeld signals an unusable date by throwing ArgumentException. Here
                        // that leaves GebDatum as loaded and only adds a warning, so the import
                        // goes on.
                        mitstruct.GebDatum = iolepers.GetDFeld(1);
                    }
                    catch (System.ArgumentException)
                    { // No valid geburtsdatum, maybe the only thing missing in the WL XML!
                        sb.AppendLine(Properties.Resources.WinLohn_FehlerGeburtsdatumfehlt);
                    }
                    // PersNr is replaced by text field 1 of the record, overriding the parameter
                    // value set above.
                    mitstruct.PersNr = iolepers.GetTFeld(1);
                    mitstruct.AHVNr = iolepers.GetTFeld(4);

                    // Numeric field 508 equal to 2 selects the "Herr" salutation; any other value
                    // selects "Frau". The same key also goes into the emergency-contact
                    // salutation. Nothing is set if the dictionary lacks the entry.
                    if (iolepers.GetNFeld(508) == 2)
                    {
                        if (GlobalDataCollection.dictAnreden.ContainsKey("Herr"))
                        {
                            mitstruct.FK_Anrede = GlobalDataCollection.dictAnreden["Herr"];
                            mitstruct.FK_NotfallAnrede = GlobalDataCollection.dictAnreden["Herr"];
                        }
                    }
                    else
                    {
                        if (GlobalDataCollection.dictAnreden.ContainsKey("Frau"))
                        {
                            mitstruct.FK_Anrede = GlobalDataCollection.dictAnreden["Frau"];
                            mitstruct.FK_NotfallAnrede = GlobalDataCollection.dictAnreden["Frau"];
                        }
                    }

                    // The nationality code from text field 41 sets both the employee's and the
                    // partner's nationality; an unknown code leaves both as loaded.
                    string temp = iolepers.GetTFeld(41);
                    if (GlobalDataCollection.dictNationalitaet.ContainsKey(temp))
                    {
                        mitstruct.FK_PartnerNationalitaet = GlobalDataCollection.dictNationalitaet[temp];
                        mitstruct.Fk_nationalitaet = GlobalDataCollection.dictNationalitaet[temp];
                    }
                    mitstruct.Kuerzel = iolepers.GetTFeld(90);
                    mitstruct.SozVersNr = iolepers.GetTFeld(94);

                    // Maps numeric field 509 to a civil-status abbreviation that
                    // ZivilStand.DataFromKuerzel resolves. For example, 1 gives "verh" and that
                    // entry's Key_Zivilstand. Values outside 0 to 9 leave zs empty and the civil
                    // status unchanged.
                    double zsNr = iolepers.GetNFeld(509);
                    string zs = string.Empty;
                    switch (zsNr)
                    {
                        case 0:
                            zs = "ledg";
                            break;
                        case 1:
                            zs = "verh";
                                break;
                        case 2:
                            zs = "gerg";
                                break;
                        case 3:
                            zs = "gesh";
                                break;
                        case 4:
                            zs = "verw";
                                break;
                        case 5:
                            zs = "unb";
                                break;
                        case 6:
                            zs = "ep";
                                break;
                        case 7:
                            zs = "gerge";
                                break;
                        case 8:
                            zs = "duto";
                                break;
                        case 9:
                            zs = "versch";
                                break;
                    }
                    // KonkubinatsArt is set to 1 on every import, whatever the civil status.
                    mitstruct.KonkubinatsArt = 1;

                    if (!string.IsNullOrWhiteSpace(zs))
                    {
                        var zswert = ZivilStand.DataFromKuerzel(zs);
                        if (zswert != null)
                        {
                            mitstruct.FK_Zivilstand = zswert.Key_Zivilstand;
                            try
                            {
                                // The valid-from date is optional. An ArgumentException here adds
                                // WarnungLeeresZivilstandAbDatum, while the civil-status key
                                // assigned just before stays set.
                                mitstruct.ZivilStandGueltigAb = iolepers.GetDFeld(2);
                                if (mitstruct.ZivilStandGueltigAb != null)
                                {
                                    sb.AppendLine(string.Format(Properties.Resources.WLPersonal_UpdatePerson_Zivilstand___0____1_, Helper.SecureTrim(zswert.bezeichnung0), Convert.ToDateTime(mitstruct.ZivilStandGueltigAb).ToShortDateString()));
                                }
                            }
                            catch (ArgumentException)
                            {
                                sb.AppendLine(Properties.Resources.WarnungLeeresZivilstandAbDatum);
                            }
                        }
                    }

                    // The language index is shifted up by one into both FK_Sprache and
                    // fk_muttersprache; for example, 0 becomes key 1 and 2 becomes 3.
                    dynamic sth = iolepers.GetNFeld(302);
                    if (sth != null)
                        mitstruct.FK_Sprache = mitstruct.fk_muttersprache = (Convert.ToInt32(sth) + 1);

                    // This first save yields the employee key that the address, position, salary,
                    // children and payment records below all use. The struct is saved again near
                    // the end so that FK_FAK is included.
                    int key = mitarbeiter.Save(mitstruct);
                    Logger.Debug("Getting adress data for person " + pers);
                    // Adressenerfassung
                    var adr = new MitarbeiterAdressen();
                    // Existing addresses for this key are loaded, and the main address is updated
                    // in, or appended to, that list before the whole list is saved.
                    var adrstruct = adr.Data(key);
                    var plz = iolepers.GetTFeld(9);
                    var ort = iolepers.GetTFeld(11);

                    Logger.Debug("adress data: " + String.Join(",", adrstruct.Select(x => $"{x.adressnr},{x.strasse}")));

                    // The new main address is flagged as the wage-slip address. When PLZOrt finds
                    // nothing, fk_plzort is -1; that is logged, but the address is still saved.
                    var persadr = new MitarbeiterAdressen.MitarbeiterAdressenStruct
                    {
                        lohnblattadresse = 1,
                        fk_adresstyp = (int)Commons.AdressTyp.Haupt,
                        fk_plzort = PLZOrt(plz, ort)
                    };
                    if (persadr.fk_plzort == -1)
                        sb.AppendLine(Properties.Resources.FehlerPLZOrtNichtGefunden);
                    persadr.qstadresse = 0; // 0 = wohnsitzgemeinde, 1 = arbeitgebergemeinde
                    persadr.strasse = iolepers.GetTFeld(5);
                    Logger.Debug($"Saving adress data:{persadr.adressnr}, {persadr.strasse}");
                    int hauptIdx = adrstruct.FindIndex(x => x.fk_adresstyp == (int)Commons.AdressTyp.Haupt && x.lohnblattadresse == 1);
                    if (hauptIdx >= 0)
                    {
                        var existing = adrstruct[hauptIdx];
                        existing.fk_plzort = persadr.fk_plzort;
                        existing.qstadresse = persadr.qstadresse;
                        existing.strasse = persadr.strasse;
                        adrstruct[hauptIdx] = existing;
                    }
                    else
                        adrstruct.Add(persadr);
                    adr.Save(adrstruct, key);

                    Logger.Debug("Getting Stelle data for person " + pers);
                    // Stellenerfassung
                    int keyst = _mitarbeiterStelleDao.GetFirstStelle(key);
                    // The employee's first position is loaded and updated rather than a new one
                    // created.
                    var stellestruct = MitarbeiterStelle.DataStruct(keyst);
                    try
                    {
                        // Both dates share one try, so an unreadable entry date also leaves
                        // Austritt unread.
                        stellestruct.Stelle_Eintritt = iolepers.GetDFeld(5);
                        stellestruct.Stelle_Austritt = iolepers.GetDFeld(6);
                    }
                    catch (System.ArgumentException) { }
                    // An entry date equal to DateTime.MinValue becomes 1 January of the current
                    // year.
                    if ((stellestruct.Stelle_Eintritt != null && stellestruct.Stelle_Eintritt == DateTime.MinValue))
                    {
                        stellestruct.Stelle_Eintritt = new DateTime(DateTime.Today.Year, 1, 1); //1.1.laufendes Jahr default
                    }

                    // The weekly hours from numeric field 3 are provisional; further down they are
                    // replaced from BUR and scaled by pensum.
                    stellestruct.Wochenstunden = Convert.ToDouble(iolepers.GetNFeld(3));
                    stellestruct.fk_mitarbeiter = key;
                    // The position is saved now because the salary fields below need its key
                    // keyst. It is saved a second time at the end with pensum, wage status and
                    // flags.
                    keyst = _mitarbeiterStelleDao.Save(stellestruct);
                    Logger.Debug($"Stelle gespeichert key:{keyst}");
                    Salaer salaer = new Salaer();
                    Logger.Debug("Getting Salärfelder data for person " + pers);
                    // Numeric fields 1 to 7 go to the salary-grid keys of the same number, and
                    // only when non-zero. All fields after this loop are written even when they
                    // are zero.
                    for (int j = 1; j <= 7; j++)
                    {
                        var val = iolepers.GetNFeld((short)j);
                        if (val != 0)
                        {
                            salaer.Save(keyst, j, val);
                        }
                    }
                    // The remaining fields are mapped one by one to grid keys that do not follow
                    // field order; for example, field 38 is written before field 37.
                    double hilf = iolepers.GetNFeld(8);	// Salärfeld fixe Z Zulage fix
                    salaer.Save(keyst, 11, hilf);	// Key_StammSalRaster -> StammSalRaster4
                    hilf = iolepers.GetNFeld(9);	// Salärfeld Spesenpauschale 1
                    salaer.Save(keyst, 12, hilf);	// Key_StammSalRaster -> StammSalRaster5
                    hilf = iolepers.GetNFeld(10);	// Salärfeld Spesenpauschale 2
                    salaer.Save(keyst, 13, hilf);	// Key_StammSalRaster -> StammSalRaster6
                    hilf = iolepers.GetNFeld(11);	// Salärfeld GAV-Alter25-29
                    salaer.Save(keyst, 14, hilf);	// Key_StammSalRaster -> StammSalRaster7
                    salaer.Save(keyst, 15, 0);		// StammSalRaster8 wird immer auf "0" gesetzt
                    hilf = iolepers.GetNFeld(12);	// Salärfeld GAV-Alter30
                    salaer.Save(keyst, 16, hilf);	// Key_StammSalRaster -> StammSalRaster9
                    hilf = iolepers.GetNFeld(14);	// Salärfeld Spesenpauschale 3
                    salaer.Save(keyst, 17, hilf);	// Key_StammSalRaster -> StammSalRaster10
                    hilf = iolepers.GetNFeld(17);	// Salärfeld AHV-Lohn
                    salaer.Save(keyst, 23, hilf);	// Key_StammSalRaster -> StammSalRaster16
                    hilf = iolepers.GetNFeld(18);	// Salärfeld ALV-Lohn
                    salaer.Save(keyst, 24, hilf);	// Key_StammSalRaster -> StammSalRaster17
                    hilf = iolepers.GetNFeld(19);	// Salärfeld NBU-Lohn
                    salaer.Save(keyst, 25, hilf);	// Key_StammSalRaster -> StammSalRaster18
                    hilf = iolepers.GetNFeld(20);	// Salärfeld UVG-Lohn
                    salaer.Save(keyst, 26, hilf);	// Key_StammSalRaster -> StammSalRaster19
                    hilf = iolepers.GetNFeld(21);	// Salärfeld KTG-Lohn
                    salaer.Save(keyst, 27, hilf);	// Key_StammSalRaster -> StammSalRaster20
                    hilf = iolepers.GetNFeld(22);	// Salärfeld BUV-Lohn
                    salaer.Save(keyst, 31, hilf);	// Key_StammSalRaster -> StammSalRaster24
                    hilf = iolepers.GetNFeld(23);	// Salärfeld UVGZ-Lohn
                    salaer.Save(keyst, 32, hilf);	// Key_StammSalRaster -> StammSalRaster25
                    hilf = iolepers.GetNFeld(24);	// Salärfeld VBUV-Lohn-1
                    salaer.Save(keyst, 33, hilf);	// Key_StammSalRaster -> StammSalRaster26
                    hilf = iolepers.GetNFeld(25);	// Salärfeld VBUV-Lohn-2
                    salaer.Save(keyst, 34, hilf);	// Key_StammSalRaster -> StammSalRaster27
                    hilf = iolepers.GetNFeld(26);	// Salärfeld VBUV-Lohn-3
                    salaer.Save(keyst, 35, hilf);	// Key_StammSalRaster -> StammSalRaster28
                    hilf = iolepers.GetNFeld(27);	// Salärfeld VBUV-Lohn-4
                    salaer.Save(keyst, 39, hilf);	// Key_StammSalRaster -> StammSalRaster32
                    hilf = iolepers.GetNFeld(28);	// Salärfeld VBUV-Lohn-5
                    salaer.Save(keyst, 40, hilf);	// Key_StammSalRaster -> StammSalRaster33
                    hilf = iolepers.GetNFeld(29);	// Salärfeld LeNa
                    salaer.Save(keyst, 41, hilf);	// Key_StammSalRaster -> StammSalRaster34
                    hilf = iolepers.GetNFeld(30);	// Salärfeld LeVo
                    salaer.Save(keyst, 42, hilf);	// Key_StammSalRaster -> StammSalRaster35
                    hilf = iolepers.GetNFeld(31);	// Salärfeld ChKa
                    salaer.Save(keyst, 43, hilf);	// Key_StammSalRaster -> StammSalRaster36
                    hilf = iolepers.GetNFeld(32);	// Salärfeld SNF-Lohn-1
                    salaer.Save(keyst, 47, hilf);	// Key_StammSalRaster -> StammSalRaster40
                    hilf = iolepers.GetNFeld(33);	// Salärfeld SNF-Lohn-2
                    salaer.Save(keyst, 48, hilf);	// Key_StammSalRaster -> StammSalRaster41
                    hilf = iolepers.GetNFeld(34);	// Salärfeld SNF-Lohn-3
                    salaer.Save(keyst, 49, hilf);	// Key_StammSalRaster -> StammSalRaster42
                    hilf = iolepers.GetNFeld(35);	// Salärfeld SNF-Lohn-4
                    salaer.Save(keyst, 50, hilf);	// Key_StammSalRaster -> StammSalRaster43
                    hilf = iolepers.GetNFeld(36);	// Salärfeld SNF-Lohn-5
                    salaer.Save(keyst, 51, hilf);	// Key_StammSalRaster -> StammSalRaster44
                    hilf = iolepers.GetNFeld(38);	// Salärfeld VHAG
                    salaer.Save(keyst, 36, hilf);	// Key_StammSalRaster -> StammSalRaster29
                    hilf = iolepers.GetNFeld(37);	// Salärfeld FZLG
                    salaer.Save(keyst, 44, hilf);	// Key_StammSalRaster -> StammSalRaster37
                    hilf = iolepers.GetNFeld(39);	// Salärfeld BVG-Zusatz
                    salaer.Save(keyst, 52, hilf);	// Key_StammSalRaster -> StammSalRaster45
                    // Key 2 may already hold field 2's value from the loop above, and this call
                    // sets it to 0.
                    salaer.Save(keyst, 2, 0);		// Key_StammSalRaster -> StammSalRaster2; wird immer auf 0 gesetzt
                    hilf = iolepers.GetNFeld(16);	// Salärfeld ZKQ
                    salaer.Save(keyst, 22, 0); // StammSalRaster15 wird immer auf 0 gesetzt
                    salaer.Save(keyst, 21, hilf);	// Key_StammSalRaster -> StammSalRaster15
                    Logger.Debug("Salärfelder data for person " + pers + " gespeichert");
                    sb.AppendLine(Properties.Resources.WinLohn_Salrfeldergeschrieben);
                    /* Pensum von WinLohn als letztes holen */
                    stellestruct.Stelle_Pensum = Convert.ToDouble(iolepers.GetNFeld(2));

                    Logger.Debug("Getting Kinder data for person " + pers);
                    /* Kinder */
                    var olekinder = (IOleKinder)WinLohn.log.GetObject(11);

                    // Existing children are deleted first, so the Count == 0 test normally passes
                    // and olekinder.FindRecord decides whether any children are read.
                    var mkd = Bootstrapper.GetInstance<MitarbeiterKinderDao>();
                    Logger.Debug("Delete all kinder for person " + pers);
                    mkd.DeleteAll(mitstruct.Key_mitarbeiter);
                    // Children are read only when none remain stored for the key and FindRecord
                    // finds a first record. The do-while reads that record, then moves on with
                    // FindNextRecord until it returns false.
                    if (mkd.Data(key).Count == 0 && olekinder.FindRecord(iolepers, ""))
                    {
                        List<MitKinderModel> kinder = new List<MitKinderModel>();
                        int kindnr = 0;
                        do
                        {
                            MitKinderModel k = new MitKinderModel();
                            var val = olekinder.GetTFeld(1);
                            Logger.Debug("Kind " + val + " gefunden ");
                            // Text field 1 holds the full name split on spaces. "Surname Given"
                            // gives name "Surname" and vorname "Given", and any third word is
                            // dropped. A single word becomes the vorname, and the name falls back
                            // to the employee's name. Commas are stripped afterwards, so "Surname,
                            // Given" also yields "Surname".
                            var parts = val.Split(new string[] { " "}, StringSplitOptions.None);
                            if (parts.Length > 1)
                            {
                                k.vorname = parts[1];
                                k.name = parts[0];
                            }
                            else
                                k.vorname = parts.Length == 1 ? parts[0] : val;
                            
                            if (String.IsNullOrWhiteSpace(k.name))
                                k.name = mitstruct.Name;

                            k.name = k.name.Replace(",", String.Empty);
                            // The number counts every child record read, including ones dropped
                            // later for lacking a birth date, so saved children can have gaps such
                            // as 1 and 3.
                            k.kindnr = ++kindnr;

                            // Each flag (kz, az, qst) is set only when its dates read without
                            // ArgumentException. For az both dates must be readable, yet if az_bis
                            // fails, az_von stays assigned.
                            try
                            {
                                k.kz_bis = olekinder.GetDFeld(2);
                                k.kz = 1;
                            }
                            catch (System.ArgumentException) { }

                            try
                            {
                                k.gebdatum = olekinder.GetDFeld(1);
                            }
                            catch (System.ArgumentException) { }

                            try
                            {
                                k.az_von = olekinder.GetDFeld(3);
                                k.az_bis = olekinder.GetDFeld(4);
                                k.az = 1;
                            }
                            catch (System.ArgumentException) { }

                            try
                            {
                                k.qst_bis = olekinder.GetDFeld(5);
                                k.qst = 1;
                            }
                            catch (System.ArgumentException) { }

                            // Records without a readable birth date keep DateTime.MinValue and are
                            // not saved.
                            if (k.gebdatum != DateTime.MinValue)
                                kinder.Add(k);
                        } while (olekinder.FindNextRecord());
                        Logger.Debug("Saving Kinder " + String.Join(",",
                                                                kinder.Select(x => $"{x.Id}:{x.vorname},{x.name}")) + " ");
                        mkd.Save(kinder, key);
                        sb.AppendLine(Properties.Resources.WinLohn_Kindergeschrieben);
                    }
                    else
                    {
                        Logger.Debug($"Keine Kinder gefunden for person {pers}");
                    }
                    Logger.Debug("Getting Lohncodes");
                    // Lohncodes
                    // LSt-Lohncode setzen
                    stellestruct.FK_Lohnstatus = Convert.ToInt32(iolepers.GetNFeld(303));
                    // Inaktiv
                    stellestruct.Stelle_Aktiv = Convert.ToInt32(iolepers.GetNFeld(501));

                    // Gesperrt
                    stellestruct.gesperrt = Convert.ToInt32(iolepers.GetNFeld(503));

                    stellestruct.FK_AnzLohnzahlungen = 11; // Winlohn kennt immer 12 Lohnzahlungen im Jahr

                    // Wochenstunden
                    sal_bur bur = BUR.FirstBur();
                    // When a BUR entry exists, its hours replace the weekly hours read from
                    // numeric field 3.
                    if (bur != null)
                    {
                        stellestruct.Wochenstunden = bur.Stunden;
                    }

                    // AnzahlLektionen / Wochenstunden je nach dem wie es in der Stelle noch leer ist oder nicht.. WL hält nachher aber immer nur eins
                    if (Utils.IsNullOrDefault(stellestruct.AnzahlLektionen) && Utils.IsNotNullOrDefault(stellestruct.Wochenstunden))
                    {
                        // With no lessons stored, the hours are scaled by pensum as a percentage:
                        // 42 hours at Stelle_Pensum 80 give 42 / 100 * 80 = 33.6.
                        stellestruct.Wochenstunden = (stellestruct.Wochenstunden / 100) * stellestruct.Stelle_Pensum;
                    }
                    else if (Utils.IsNotNullOrDefault(stellestruct.AnzahlLektionen) && Utils.IsNullOrDefault(stellestruct.Wochenstunden))
                    {
                        // With lessons set and no hours, the lessons are scaled the same way: 20
                        // lessons at pensum 50 give 10.
                        stellestruct.AnzahlLektionen = (stellestruct.AnzahlLektionen / 100) * stellestruct.Stelle_Pensum;
                    }
                    else
                    {
                        // Pensum in Prozent in Wochenstunden umrechnen
                        sal_bur bur1 = BUR.FirstBur();
                        // When both or neither are set, the hours are recomputed from the BUR
                        // entry and the lessons cleared. With no BUR entry, both stay as they are.
                        if (bur1 != null)
                        {
                            stellestruct.Wochenstunden = (bur1.Stunden / 100d) * stellestruct.Stelle_Pensum;
                            stellestruct.AnzahlLektionen = 0;
                        }
                    }

                    // The fund number is stored unchanged in FK_FAK. Values 8 to 27 are shifted
                    // down by one only for the canton lookup: 12 looks up canton key 11, while 7
                    // and 28 are looked up as they are.
                    var fak = Convert.ToInt32(iolepers.GetNFeld(304));
                    Logger.Debug($"Getting FAK {fak}");
                    mitstruct.FK_FAK = fak;
                    if (fak > 7 && fak < 28)
                    {
                        fak = fak - 1;
                    }

                    // The canton map serves only the log line; a missing key writes nothing and
                    // does not stop the import.
                    var allmap = _kantonDao.GetFormattedKantonMap();
                    if (allmap.ContainsKey(Convert.ToInt32(fak)))
                    {
                        Logger.Debug($"FAK Kanton for fak {fak}: {allmap[Convert.ToInt32(fak)]}");
                        sb.AppendLine(String.Format(Properties.Resources.WLPersonal_UpdatePerson_FAK_Kanton__0_, allmap[Convert.ToInt32(fak)]));
                    }
                    /* Auszahlungen laden, falls vorher nicht dort und vorhanden */
                    var valzk = iolepers.GetNFeld(514); // postkonto
                    // The flags from numeric fields 514, 516 and 522 select the payment kind, and
                    // each counts only when it equals 1.
                    var valeft = iolepers.GetNFeld(516); // efte
                    var valbar = iolepers.GetNFeld(522); // bar
                    var auszahlung = new MitarbeiterAuszahlung();
                    /* Delete all existing Auszahlungen, because the '+'-Flag for unbound Rows is behaving strange 
					 * This only occurs during migration and will only be called once
					 */

                    var olefirma = (IOleFirma)WinLohn.log.GetObject(14);
                    // The company accounts are loaded once; the first one becomes the paying
                    // account of the new payment.
                    FirmaKonto firmakkonto = new FirmaKonto();
                    var firmaList = firmakkonto.DataList();
                    Logger.Debug("Getting Auszahlungen");
                    // All existing payments of the employee are deleted before the new list is
                    // built, so an employee who no longer qualifies ends up with none.
                    auszahlung.Delete(key);
                    Logger.Debug($"alle Auszahlungen for {key} gelöscht");

                    var auszahlungList = new List<MitarbeiterAuszahlung.MitarbeiterAuszahlungStruct>();

                    // Because && binds tighter than ||, a payment is created in three cases: a
                    // bank transfer with a clearing number and an account or IBAN, a postal
                    // payment with an account, or a cash payment.
                    if (valeft == 1 && !String.IsNullOrEmpty(iolepers.GetTFeld(48))
                        && (!string.IsNullOrEmpty(iolepers.GetTFeld(60)) || !String.IsNullOrEmpty(iolepers.GetTFeld(98)))
                        || ((valzk == 1) && !string.IsNullOrEmpty(iolepers.GetTFeld(60))) || valbar == 1
                        )
                    {
                        // A single payment at priority 1 is built, with the fixed amount from
                        // numeric field 553.
                        var auszahl = new MitarbeiterAuszahlung.MitarbeiterAuszahlungStruct
                        {
                            auszahlungsid = 1,
                            prioritaet = 1,
                            fk_mitarbeiter = key,
                            fixbetrag = Convert.ToDouble(iolepers.GetNFeld(553))
                        };

                        // Only the first company account is taken. With an empty list,
                        // fk_firmakontonr stays null, which the bank branch reports.
                        foreach (var item in firmaList)
                        {
                            auszahl.fk_firmakontonr = item.kontoid;
                            break;
                        }
                        
                        // Cash wins over postal, and postal over bank, when several flags are set,
                        // so only one payment type is stored.
                        if (valbar == 1)
                        {
                            // Barauszahlung
                            auszahl.auszahlungstyp = Convert.ToInt32(Commons.KontoArt.BAR);
                        }
                        else if (valzk == 1)
                        {
                            // Postkonto
                            auszahl.auszahlungstyp = Convert.ToInt32(Commons.KontoArt.BPOST);
                            auszahl.kontonr = iolepers.GetTFeld(60);
                        }
                        else if (valeft == 1)
                        {
                            //Bankueberweisung
                            auszahl.auszahlungstyp = Convert.ToInt32(Commons.KontoArt.BANK);
                            var nr = iolepers.GetTFeld(48);
                            var ns = iolepers.GetTFeld(52);
                            // The clearing lookup uses the number from text field 48 and the bank
                            // place from text field 52.
                            try
                            {
                                auszahl.fk_clearingnr = BankClearing(nr, ns);
                            }
                            catch (FormatException)
                            {
                                auszahl.fk_clearingnr = -1;
                            }
                            auszahl.kontonr = iolepers.GetTFeld(60);
                            string ibanString = string.Empty;
                            // 01.07.2021 / Änderung WinLohn Iban 22 stellig pro Person-statt Bankenstamm
                            ibanString = iolepers.GetTFeld(98);
                            // An IBAN in text field 98 starting with "CH" replaces the account
                            // number and sets Iban = 1; other values leave the plain account
                            // number from field 60.
                            if (!String.IsNullOrWhiteSpace(ibanString) && ibanString.StartsWith("CH"))
                            {
                                auszahl.kontonr = ibanString;
                                auszahl.Iban = 1;
                                sb.AppendLine(String.Format(Properties.Resources.WLPersonal_UpdatePerson_IBAN_erfasst___0_, ibanString));
                            }
                            auszahl.dta_art = 1;
                            // A clearing number that was not found is reported only when no IBAN
                            // was recorded.
                            if (auszahl.fk_clearingnr == -1 && auszahl.Iban != 1)
                            {
                                sb.AppendLine(String.Format(
                                        Properties.Resources.WLPersonal_UpdatePerson_Fehler__Clearingnummer____0____von_Person_wurde_nicht_gefunden___1___2_,
                                        nr, mitstruct.Vorname, mitstruct.Name));
                            }
                            auszahl.Gutschriftsanzeige = 1;
                            if (auszahl.fk_firmakontonr == null)
                            {
                                sb.AppendLine(Properties.Resources.WLPersonal_UpdatePerson_Kein_Firmakonto_erfasst);
                            }
                        }
                        Logger.Debug($"Auszahlung {auszahl.Name},{auszahl.Iban},{auszahl.kontonr} erfasst");
                        auszahlungList.Add(auszahl);
                    }
                    else
                    {
                        Logger.Debug($"Keine Auszahlungen for {key} gefunden");
                    }

                    Logger.Debug("Auszahlungen speichern:" + String.Join(",",
                                    auszahlungList.Select(x => $"{x.Name},{x.Iban},{x.kontonr}")));

                    // The list is saved even when it is empty, after the delete above.
                    auszahlung.Save(auszahlungList);

                    // Speichern vom Mitarbeiter
                    key = mitarbeiter.Save(mitstruct);

                    // The employee entity is reloaded by the key from the second save. Its first
                    // wage-code history then starts on 1 January of the entry year, or of the
                    // current year when no entry date exists.
                    var mitarbeiterEntity = _mitarbeiterDao.ByPK(key, null);
                    _lohncodeHistoryDao.CreateFirstHistoryIfNeeded(mitarbeiterEntity, stellestruct.Stelle_Eintritt == null ? Commons.Extensions.FirstDayOfYear(DateTime.Now) : Commons.Extensions.FirstDayOfYear(stellestruct.Stelle_Eintritt.Value));

                    // The position's second save carries pensum, wage status, active and blocked
                    // flags, the payment count and the recomputed hours or lessons.
                    Logger.Debug($"Mitarbeiter {mitstruct.Name} {key} gespeichert");
                    // Speichern der Mitarbeiterstelle
                    keyst = _mitarbeiterStelleDao.Save(stellestruct);
                    Logger.Debug($"Mitarbeiterstelle {keyst} gespeichert");
                    sb.AppendLine(String.Format(Properties.Resources.WLPersonal_UpdatePerson_Person_erfolgreich_erfasst___0___1_, mitstruct.Vorname, mitstruct.Name));
                }
                catch (Exception xex)
                {
                    // Any exception from the steps above ends this person's import with a failure
                    // line and an error log entry. Records saved earlier in the method are not
                    // rolled back here, and the caller's loop moves on to the next person.
                    sb.AppendLine(
                        String.Format(Properties.Resources.WLPersonal_UpdatePerson_,mitstruct.Vorname, mitstruct.Name));

                    Logger.Error("Mitarbeiter " + mitstruct.Vorname + " " + mitstruct.Name + " konnte nicht gespeichert werden " + xex.Message);
                }
            }
            else
            {
                // Persons that FindRecord does not find are only logged; nothing is written to sb.
                Logger.Debug("Person " + pers + " nicht gefunden, skip");
            }
        }

        /// <summary>
        /// Alle markierten Personen holen
        /// </summary>
        /// <returns>Liste mit PersStruct </returns>
        public List<PersStruct> GetWinLohnPers()
        {
            // Reads the staging rows with Check = true from the default session and keeps only
            // name, first name and personnel number.
            var wlCol = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPers)));
            CriteriaOperator op = new BinaryOperator("Check", true);
            wlCol.Criteria = op;
            var wlpers = (from WinlohnPers w in wlCol
                          select new PersStruct
                          {
                              Name = w.MitarbeiterName,
                              Vorname = w.MitarbeiterVorname,
                              PersNr = w.PersNr
                          }).ToList();
            return wlpers;
        }
    }
}
