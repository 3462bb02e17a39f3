/*
 * Rebuilds a temporary export table from scratch each time data is requested. Every existing
 * sal_mitarbeiterExport row is deleted first. Then one row per employee is built from the personal
 * record, one payment entry, the payslip address and the current job entry, and saved through the
 * default XPO session. Data runs that copy and returns a collection over the new rows.
 * GetSelectedMitarbeiterForEAMeldung later reads back only the rows whose Check flag is true, so
 * Data must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using StructureMap;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class PersExImport
    {
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly MitarbeiterStelle _mitarbeiterstelleDao;

        public PersExImport(Mitarbeiter mitarbeiterDao, MitarbeiterStelle mitarbeiterstelleDao)
        {
            _mitarbeiterDao = mitarbeiterDao;
            _mitarbeiterstelleDao = mitarbeiterstelleDao;
        }

        public XPCollection<sal_mitarbeiterExport> Data(string filter, bool AHVEAMeldung = false)
        {
            CopyData(filter, AHVEAMeldung);
            // DeleteObjectOnRemove is off, so taking an item out of this collection, for example
            // in a grid, leaves its row in the export table.
            return new XPCollection<sal_mitarbeiterExport>(XpoDefault.Session) { DeleteObjectOnRemove = false };
        }

        /// <summary>
        /// CopyData never sets Check, so every new row starts false. Only rows whose Check has been
        /// set to true afterwards are returned.
        /// </summary>
        public List<sal_mitarbeiterExport> GetSelectedMitarbeiterForEAMeldung()
        {
            return new XPCollection<sal_mitarbeiterExport>(XpoDefault.Session)
            {
                Criteria = new BinaryOperator("Check", true, BinaryOperatorType.Equal)
            }.ToList();
        }

        private void CopyData(string filter, bool AHVEAMeldung = false)
        {
            XPCollection<sal_mitarbeiterExport> allPersons = new XPCollection<sal_mitarbeiterExport>(XpoDefault.Session);
            // Clears the previous export. Each new row gets a freshly generated Guid key, so
            // without this delete a second run would add a second copy of every employee.
            XpoDefault.Session.Delete(allPersons);

            foreach (var person in _mitarbeiterDao.AllePersonenData(false))
            {
                sal_mitarbeiterExport per = new sal_mitarbeiterExport();

                sal_mitarbeiter p = Mitarbeiter.DataClass(person.key_mitarbeiter);

                per.AHVNr = p.Militaereinteilung;
                // The salutation falls back to "Herr" when none is linked. Most other optional
                // lookups below fall back to "N/A".
                per.Anrede = p.FK_Anrede != null ? p.FK_Anrede.bezeichnung0 : "Herr";
                per.Name = Helper.SecureTrim(p.Name);
                per.SVNr = p.Militaereinteilung;
                per.makey_org = p.key_mitarbeiter;

                // The loop breaks after the first entry whose detail loads, so at most one payment
                // entry is used. An entry with auszahlungstyp 1 is passed over with continue, and
                // the clearing number, DTA and account type it wrote stay until a later entry
                // overwrites them. A null detail stops the search at once.
                MitarbeiterAuszahlung dao1 = new MitarbeiterAuszahlung();
                foreach (var item in dao1.Data(person.key_mitarbeiter))
                {
                    var dat = MitarbeiterAuszahlung.Data(p.key_mitarbeiter, item.auszahlungsid);
                    if (dat == null)
                        break;

                    per.Clearing_Nr = dat.fk_clearingnr != null ? Helper.SecureTrim(dat.fk_clearingnr.bcnummer) : "N/A";

                    // dta_art values 1, 2 and 3 become "827", "830" and "836". Any other value
                    // leaves DTA_Art as it was.
                    var dtaEnumesrtion = Convert.ToInt32(dat.dta_art);
                    if (dtaEnumesrtion == 1)
                        per.DTA_Art = "827";
                    else if (dtaEnumesrtion == 2)
                        per.DTA_Art = "830";
                    else if (dtaEnumesrtion == 3)
                        per.DTA_Art = "836";

                    if (dat.auszahlungstyp != null)
                    {
                        // Enum.GetName returns null for a number with no KontoArt member, and the
                        // whitespace check below turns that into "N/A".
                        per.Konto_Art = Enum.GetName(typeof(KontoArt), dat.auszahlungstyp);

                        if (dat.auszahlungstyp == 1)
                            continue;

                        if (string.IsNullOrWhiteSpace(per.Konto_Art))
                            per.Konto_Art = "N/A";
                    }
                    else
                    {
                        per.Konto_Art = "N/A";
                    }
                    per.Konto_Nr = dat.kontonr;
                    per.Zahlungsart = Convert.ToBoolean(dat.Iban) == true ? "IBAN" : "KONTONR";

                    // Without a credit-advice setting, the row keeps its account number and
                    // Zahlungsart, and only DTASalaerZahlung stays empty.
                    if (dat.Gutschriftsanzeige == null)
                        break;

                    per.DTASalaerZahlung = Utils.Description((AuszahlungsArt)(int)dat.Gutschriftsanzeige);
                    break;
                }

                // The address fields are filled only when a payslip address exists. PLZOrt is
                // built as postcode, comma, place, for example "3000, Bern".
                Model.MitarbeiterAdressenStruct adr = new MitarbeiterAdressen().LohnblattAdresse(p.key_mitarbeiter);

                if (adr != null)
                {
                    per.Fax = adr.telefon2;
                    per.Telefon = adr.telefon1;
                    per.Strasse = adr.strasse;
                    per.Zusatz = adr.zusatzbezeichnung;
                    per.Adresstyp = Helper.SecureTrim(AdressTyp.Bezeichnung(adr.fk_adresstyp));


                    per.Lohnblattadresse = Convert.ToBoolean(adr.lohnblattadresse);
                    if (adr.fk_plzort != null)
                    {
                        var plz = PLZOrt.Data((int)adr.fk_plzort);
                        if (plz != null)
                        {
                            per.PLZOrt = Helper.SecureTrim(plz.plz) + ", " + Helper.SecureTrim(plz.ort);
                        }
                    }
                }

                // GebDatum cannot hold null in the export row, so a missing birth date is written
                // as today's date.
                per.GebDatum = p.GebDatum != null ? (DateTime)p.GebDatum : DateTime.Today;
                per.Korrespondenzsprache = (p.FK_Sprache != null) ? Helper.SecureTrim(p.FK_Sprache.Bezeichnung0) : "N/A";
                per.Kuerzel = Helper.SecureTrim(p.Kuerzel);
                per.Muttersprache = (p.fk_muttersprache != null) ? Helper.SecureTrim(p.fk_muttersprache.Bezeichnung0) : "N/A";
                per.Nationalitaet = (p.FK_Nationalitaet != null) ? Helper.SecureTrim(p.FK_Nationalitaet.bezeichnung0) : "N/A";
                per.PersNr = Helper.SecureTrim(p.PersNr);
                per.Titel = (p.FK_Titel != null) ? Helper.SecureTrim(p.FK_Titel.Bezeichnung0) : "N/A";
                per.Vorname = Helper.SecureTrim(p.Vorname);
                per.Zivilstand = p.FK_Zivilstand == null ? "N/A" : Utils.GetDescription((Zivilstand)(int)p.FK_Zivilstand);
                if (p.FK_Heimatort != null)
                {
                    per.Heimatort = Helper.SecureTrim(p.FK_Heimatort.plz) + ", " + Helper.SecureTrim(p.FK_Heimatort.ort);
                }
                per.Mobile = Helper.SecureTrim(p.Natel);
                per.ZivilStandGueltigAb = p.ZivilStandGueltigAb;
                per.Alleinerziehend = p.Alleinerziehend;
                if (p.FK_Konfession != null)
                {
                    per.Konfession = Helper.SecureTrim(Konfession.Data(p.FK_Konfession)?.bezeichnung0);
                }
                // Starts as "Unbekannt" and changes only for KonkubinatsArt 0 ("Ja") or 1
                // ("Nein"). Null or any other value keeps "Unbekannt".
                per.Konkubinat = "Unbekannt";
                per.KonkubinatsCustody = p.KonkubinatsCustody;
                if (p.KonkubinatsArt != null)
                {
                    switch (Convert.ToInt32(p.KonkubinatsArt))
                    {
                        case 0:
                            per.Konkubinat = "Ja";
                            break;
                        case 1:
                            per.Konkubinat = "Nein";
                            break;
                    }
                }

                // Entry and exit dates stay null when the employee has no current job entry.
                Model.StelleStruct st = _mitarbeiterstelleDao.GetAktuelleStelleModel(p.key_mitarbeiter);
                if (st != null)
                {
                    per.Eintritt = st.Stelle_Eintritt;
                    per.Austritt = st.Stelle_Austritt;
                }

                // In AHVEAMeldung mode, a row is saved only when a current job exists and is not
                // yet marked AHVGemeldet, so employees without a current job are left out.
                // Otherwise every employee is saved, and unsaved objects never reach the table.
                if (AHVEAMeldung)
                {
                    if (st != null)
                    {
                        if (!st.AHVGemeldet)
                            per.Save();
                    }
                }
                else
                    per.Save();
            }
        }


    }
}
