/*
 * Builds the flat employee list for a browser view. One call, GetMitarbeiterCall, is run with a
 * null argument, and each returned row is copied into a PersBrowserStruct. Text columns pass
 * through SecureTrim, flag columns become booleans through Convert.ToBoolean, and the residence
 * permit code is turned into four language descriptions through the Certificate enum. ToArray
 * builds the whole array before returning, so callers get a snapshot and the rows are read once
 * per call.
 */
#nullable disable
using System;
using System.Linq;
using System.Reflection;
using System.Data;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Exceptions;

using Payroll.DataAccess.Reports;
using MIVORIO.BIZ.Model;
using System.IO;
using Path = System.IO.Path;

using Payroll.DataAccess;
using Commons;
using Payroll.Model;

namespace MIVORIO.BIZ
{
    public partial class Mitarbeiter : MitarbeiterDaoBase
    {
        /// <summary>
        /// Returns one struct per result row, in the order the call returns them; an empty result
        /// gives an empty array.
        /// </summary>
        public PersBrowserStruct[] GetBrowserItems() {
            return new GetMitarbeiterCall().Execute(null).AsEnumerable().Select(r => {
                // Most fields are set in this initializer and the rest by assignments below;
                // strings are trimmed, while keys, dates and numbers are copied unchanged.
                PersBrowserStruct vv = new PersBrowserStruct() {
                    key_mitarbeiter = r.mitKey,
                    IsTemplate =  Convert.ToBoolean(r.isTemplate),
                    PersNr = r.persNr.SecureTrim(),
                    SozialversNummer = r.sozialVersNr.SecureTrim(),
                    Name = r.name.SecureTrim(),
                    Vorname = r.vorname.SecureTrim(),
                    GebDatum = r.gebDatum,
                    Kuerzel = r.kuerzel.SecureTrim(),
                    Geschlecht = r.geschlecht.SecureTrim(),
                    AbteilungDE = r.abteilungDE.SecureTrim(),
                    AbteilungFR = r.abteilungFR.SecureTrim(),
                    AbteilungEN = r.abteilungEN.SecureTrim(),
                    AbteilungIT = r.abteilungIT.SecureTrim(),
                    Ort = r.ort.SecureTrim(),
                    PLZ = r.plz.SecureTrim(),
                    FkLohncode = r.fkLohncode,
                    Lohnstatus = r.lohncodenr,
                    LohncodeDE = r.lohncodeDE.SecureTrim(),
                    LohncodeFR = r.lohncodeFR.SecureTrim(),
                    LohncodeEN = r.lohncodeEN.SecureTrim(),
                    LohncodeIT = r.lohncodeIT.SecureTrim(),
                    FK_Stelle_Key = r.stelleKey
                };

                // The code is copied into a nullable int so the HasValue check below can tell a
                // missing permit from a present one.
                int? ausweis = r.ausweis;

                // Each language description is filled only when the code is present and is a
                // defined Certificate member. A missing code or a number with no matching member
                // leaves all four descriptions null instead of casting an unnamed value.
                vv.AufenthaltsbewilligungDE = ausweis.HasValue && Enum.IsDefined(typeof(Certificate), r.ausweis) ? ((Certificate)r.ausweis).DescriptionInLanguage(Language.DE) : null;
                vv.AufenthaltsbewilligungFR = ausweis.HasValue && Enum.IsDefined(typeof(Certificate), r.ausweis) ? ((Certificate)r.ausweis).DescriptionInLanguage(Language.FR) : null;
                vv.AufenthaltsbewilligungIT = ausweis.HasValue && Enum.IsDefined(typeof(Certificate), r.ausweis) ? ((Certificate)r.ausweis).DescriptionInLanguage(Language.IT) : null;
                vv.AufenthaltsbewilligungEN = ausweis.HasValue && Enum.IsDefined(typeof(Certificate), r.ausweis) ? ((Certificate)r.ausweis).DescriptionInLanguage(Language.EN) : null;
                // The validity dates are copied even when the permit code is null or undefined, so
                // dates can appear without a description.
                vv.AufenthaltsbewilligungFrom = r.AusweisVon;
                vv.AufenthaltsbewilligungTo = r.AusweisBis;

                vv.FunktionDE = r.funktionDE.SecureTrim();
                vv.FunktionFR = r.funktionFR.SecureTrim();
                vv.FunktionEN = r.funktionEN.SecureTrim();
                vv.FunktionIT = r.funktionIT.SecureTrim();
                vv.KstDE = r.kstDE.SecureTrim();
                vv.KstEN = r.kstEN.SecureTrim();
                vv.KstFR = r.kstFR.SecureTrim();
                vv.KstIT = r.kstIT.SecureTrim();
                vv.QstAbzugDE = r.qstAbzugDE.SecureTrim();
                vv.QstAbzugFR = r.qstAbzugFR.SecureTrim();
                vv.QstAbzugIT = r.qstAbzugIT.SecureTrim();
                vv.QstAbzugEN = r.qstAbzugEN.SecureTrim();
                vv.WohnortPlz = r.wohnortPlz.SecureTrim();
                vv.WohnortOrt = r.wohnortOrt.SecureTrim();
                vv.WohnortStrasse = r.wohnortStrasse.SecureTrim();
                vv.WohnortHausNr = r.wohnortHausNr.SecureTrim();
                vv.TelIntern = r.telIntern.SecureTrim();
                vv.TelMobile = r.telMobile.SecureTrim();
                vv.EMailBetrieb = r.emailBetrieb.SecureTrim();
                vv.EMailPrivat = r.emailprivat.SecureTrim();
                // Marital status, entry and exit dates and workload are taken raw, with no
                // trimming or conversion.
                vv.FK_Zivilstand = r.zivstand;
                vv.Stelle_Austritt = r.austritt;
                vv.Stelle_Eintritt = r.eintritt;
                vv.Stelle_Pensum = r.pensum;
                vv.EinstufungDE = r.einstufungDE.SecureTrim();
                vv.EinstufungFR = r.einstufungFR.SecureTrim();
                vv.EinstufungEN = r.einstufungEN.SecureTrim(); ;
                vv.EinstufungIT = r.einstufungIT.SecureTrim();
                // Aktiv uses the same Convert.ToBoolean conversion as IsTemplate; if the column is
                // numeric, 0 gives false and any other value true.
                vv.Aktiv = Convert.ToBoolean(r.aktiv);
                // Only these numbered salary fields are carried over, each copied as stored.
                vv.SalaerFeld1 = r.salaerFeld1;
                vv.SalaerFeld4 = r.salaerFeld4;
                vv.SalaerFeld5 = r.salaerFeld5;
                vv.SalaerFeld39 = r.salaerFeld39;
                vv.SalaerFeld40 = r.salaerFeld40;
                vv.SalaerFeld11 = r.salaerFeld11;
                vv.SalaerFeld12 = r.salaerFeld12;
                vv.SalaerFeld13 = r.salaerFeld13;
                vv.SalaerFeld14 = r.salaerFeld14;
                vv.SalaerFeld15 = r.salaerFeld15;
                vv.SalaerFeld16 = r.salaerFeld16;
                vv.SalaerFeld17 = r.salaerFeld17;
                vv.SalaerFeld18 = r.salaerFeld18;
                vv.SalaerFeld19 = r.salaerFeld19;
                vv.SalaerFeld20 = r.salaerFeld20;
                vv.Fk_Fak = r.FK_FAK;

                // The numbered country columns map by position: country0 to DE, country1 to FR,
                // country2 to IT and country3 to EN.
                vv.CountryIso = r.countryIso.SecureTrim(); ;
                vv.CountryDE = r.country0.SecureTrim();
                vv.CountryFR = r.country1.SecureTrim();
                vv.CountryIT = r.country2.SecureTrim();
                vv.CountryEN = r.country3.SecureTrim();

                return vv;
            }).ToArray();
        }
    }
}
