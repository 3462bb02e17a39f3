/*
 * Stores and reads employee records (sal_mitarbeiter) through XPO sessions. Save looks the record
 * up by key; if none exists it checks the license headcount, takes a key from GetUniqueKey, stamps
 * the creation fields and saves. It then copies every PersStruct field onto the persistent object
 * and saves again. The Data overloads read a record by personnel number or by key, and
 * GetNeuePersnr builds the next personnel number from the configured format. The remaining static
 * helpers derive gender, entry and exit dates within a year, and marital status text from a loaded
 * record; several methods fall back to XpoDefault.Session when no session is passed.
 */
#region

using Commons;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Model;
using PayrollAdminBIZ.API.Model;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using StructureMap;
using System;
using System.Linq;

#endregion

namespace MIVORIO.BIZ;

public partial class Mitarbeiter : MitarbeiterDaoBase
{
    /// <summary>
    /// Used by GetLicense to log the license status it receives.
    /// </summary>
    private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Fetches the company and license result for the current client's catalog. It returns the
    /// company for OK, TestExtended and any status not listed below. It throws a ManagedException
    /// carrying the result's error text when the service is unreachable, there is no client
    /// license, or the test period has expired. Save reads CurrentActiveEmployees and
    /// LicensePersonNumber from the returned company.
    /// </summary>
    private          ICompany        GetLicense()
    {
        var (company, licenseResult) = _licenseService.GetLicense(SessionManager.Current.Credentials.Client.Catalog);
        Logger.Info($"License status: {licenseResult.Status}");

        switch (licenseResult.Status)
        {
            case Payroll.LicenseService.Enums.LicenseStatus.LicenseOk:
            case Payroll.LicenseService.Enums.LicenseStatus.TestExtended:
            {
                return company;
            }
            case Payroll.LicenseService.Enums.LicenseStatus.ServiceUnreachable:
            case Payroll.LicenseService.Enums.LicenseStatus.NoClientLicense:
            case Payroll.LicenseService.Enums.LicenseStatus.TestExpired:
            {
                throw new ManagedException(licenseResult.Error);
            }
            // Statuses not named above fall through here, so they do not block creating an
            // employee.
            default:
            {
                return company;
            }
        } 
    }
    /// <summary>
    /// Returns the key of the saved record. A new record is created only when DataClass finds none
    /// for ps.Key_mitarbeiter; otherwise the existing object is updated in place.
    /// </summary>
    public int Save(PersStruct ps,
                    Session    session = null)
    {
        if (session == null) { session = XpoDefault.Session; }

        var pers = DataClass(ps.Key_mitarbeiter, session);

        if (pers == null)
        {
            // The license is consulted only on the creation path; updates of existing employees
            // skip it.
            var value = GetLicense();
            // The comparison is strict: with a limit of 50 and 50 active employees the check
            // passes and the record is created, while 51 active employees throws.
            if (value.CurrentActiveEmployees > value.LicensePersonNumber)
            {
                throw new ManagedException(string.Format(Properties.Resources.Mitarbeiter_Save_MaximaleAnzahlPersonenWürdeÜberschrittenLizenzLizenzLizAnzahlPersonen,
                                                        value.LicensePersonNumber));
            }


            pers = new sal_mitarbeiter(session);

            // The new key is written back into ps as well, because a later step copies
            // ps.Key_mitarbeiter onto the object. Without this, that step would overwrite the
            // freshly assigned key with the incoming one.
            ps.Key_mitarbeiter = pers.key_mitarbeiter = GetUniqueKey(null);
            // The struct receives the session's current Firma, while the persistent object is
            // linked to the standard Firma record.
            ps.FK_Firma        = SessionManager.Current.Firma;
            pers.FK_Firma      = Firma.StandardFirmaData(session);
            pers.insertdate    = pers.ErfasstAm = DateTime.Now;

            pers.insertuser    = SessionManager.Current.LoggedInUser.Loginname;
            pers.insertmachine = Environment.MachineName;
            pers.ErfasstVon    = SessionManager.Current.LoggedInUser.Loginname;
            pers.PersNr        = ps.PersNr;
            pers.Name          = ps.Name;

            // The new object is saved once with only its creation fields set. The full field copy
            // below ends with a second Save.
            session.Save(pers);
        }

        // Audit fields are trimmed on both paths, so existing records also get normalized values.
        pers.insertuser    = pers.insertuser.SecureTrim();
        pers.insertmachine = pers.insertmachine.SecureTrim();
        pers.ErfasstVon    = pers.ErfasstVon.SecureTrim();

        // Validation runs on both paths before any field is copied from ps.
        CheckAllNotwendigenDaten(ps);


        pers.Ausweis_bis              = ps.Ausweis_bis;
        pers.Ausweis_von              = ps.Ausweis_von;
        pers.Bemerkungen              = ps.Bemerkungen.SecureTrim();
        pers.beschaustritt            = ps.Beschaustritt;
        pers.bescheintritt            = ps.Bescheintritt;
        pers.BestaPflichtig           = ps.BestaPflichtig;
        pers.BFSPflichtig             = ps.BFSPflichtig;
        pers.EMail                    = ps.EMail.SecureTrim();
        // Foreign keys are resolved in one of two ways. GetObjectByKey and the *.Data helpers
        // return referenced objects within the same session. Fields such as FK_Ausweis or
        // FK_Konfession are assigned as raw values.
        pers.FK_Anrede                = session.GetObjectByKey<sal_anreden>(ps.FK_Anrede);
        pers.FK_Ausweis               = ps.FK_Ausweis;
        pers.FK_FAK                   = session.GetObjectByKey<sal_familienak>(ps.FK_FAK);
        pers.FK_Firma                 = Firma.StandardFirmaData(session);
        pers.FK_Heimatort             = PLZOrt.Data(ps.FK_Heimatort, session);
        pers.FK_Konfession            = ps.FK_Konfession;
        pers.fk_muttersprache         = session.GetObjectByKey<sal_Sprachen>(ps.fk_muttersprache);
        pers.FK_Nationalitaet         = Nationalitaet.Data(ps.Fk_nationalitaet, session);
        pers.FK_NotfallAnrede         = session.GetObjectByKey<sal_anreden>(ps.FK_NotfallAnrede);
        pers.FK_NotfallOrt            = PLZOrt.Data(ps.FK_NotfallOrt, session);
        pers.fk_partneranrede         = session.GetObjectByKey<sal_anreden>(ps.fk_partneranrede);
        pers.FK_PartnerHeimatort      = PLZOrt.Data(ps.FK_PartnerHeimatort, session);
        pers.FK_PartnerKonfession     = ps.FK_PartnerKonfession;
        pers.FK_PartnerNationalitaet  = Nationalitaet.Data(ps.FK_PartnerNationalitaet, session);
        pers.fk_qst                   = ps.Fk_qst;
        pers.fk_qstkanton             = ps.Fk_qstkanton;
        pers.fk_qstort                = PLZOrt.Data(ps.FK_qstort, session);
        pers.FK_Sprache               = session.GetObjectByKey<sal_Sprachen>(ps.FK_Sprache);
        pers.FK_Titel                 = Titel.Data(ps.FK_Titel);
        pers.fk_verwandtschaftsgrad   = Verwandtschaftsgrad.Data(ps.fk_verwandtschaftsgrad, session);
        pers.FK_Zivilstand            = ps.FK_Zivilstand;
        pers.FK_QSTAustrittGrund      = ps.FK_QSTAustrittGrund;
        pers.GebDatum                 = ps.GebDatum;
        pers.key_mitarbeiter          = ps.Key_mitarbeiter;
        pers.Kuerzel                  = ps.Kuerzel.SecureTrim();
        pers.Militaereinteilung       = ps.SozVersNr.SecureTrim();
        pers.MitarbeiterBild          = ps.MitarbeiterBild;
        // ModifiziertAm stores only the date, whereas the creation stamp uses DateTime.Now
        // including the time.
        pers.ModifiziertAm            = DateTime.Today;
        pers.ModifiziertVon           = SessionManager.Current.LoggedInUser.Loginname.SecureTrim();
        pers.Name                     = ps.Name.SecureTrim();
        pers.Natel                    = ps.Natel.SecureTrim();
        pers.Nebenerwerb              = ps.Nebenerwerb;
        pers.QSTandere                = ps.QSTandere;
        pers.QSTRente                 = ps.QSTRente;
        pers.QSTLand                  = ps.QSTLand;
        pers.QSTWohnsitzSchweiz       = ps.QSTWohnsitzSchweiz;
        pers.QSTWohnsitzAusland       = ps.QSTWohnsitzAusland;
        pers.QSTWohnsitzKanton        = ps.QSTWohnsitzKanton;
        pers.QSTAufenthaltsTyp        = ps.QSTAufenthaltsTyp;
        pers.QSTSonderfaelle          = ps.QSTSonderfaelle;
        pers.QSTSpezBewillCode        = ps.QSTSpezBewillCode;
        pers.notfallmobile            = ps.Notfallmobile.SecureTrim();
        pers.NotfallName              = ps.NotfallName.SecureTrim();
        pers.notfalltelefon           = ps.Notfalltelefon.SecureTrim();
        pers.NotfallVorname           = ps.NotfallVorname.SecureTrim();
        pers.Partner_AG               = ps.Partner_AG.SecureTrim();
        pers.Partner_arbeitet         = ps.Partner_arbeitet;
        pers.PartnerGebDatum          = ps.PartnerGebDatum;
        pers.partnermobile            = ps.Partnermobile.SecureTrim();
        pers.PartnerName              = ps.PartnerName.SecureTrim();
        pers.partnerstrasse           = ps.Partnerstrasse.SecureTrim();
        pers.partnertelefon           = ps.Partnertelefon.SecureTrim();
        pers.PartnerVorname           = ps.PartnerVorname.SecureTrim();
        pers.PartnerSozVersNr         = ps.PartnerSozVersNr.SecureTrim();
        pers.Partner_Strasse          = ps.Partner_Strasse;
        pers.FK_PartnerOrt            = PLZOrt.Data(ps.FK_PartnerOrt, session);
        pers.persinfo1                = ps.Persinfo1.SecureTrim();
        pers.persinfo2                = ps.Persinfo2.SecureTrim();
        pers.persinfo3                = ps.Persinfo3.SecureTrim();
        pers.persinfo4                = ps.Persinfo4.SecureTrim();
        pers.persinfo5                = ps.Persinfo5.SecureTrim();
        pers.persinfo6                = ps.Persinfo6.SecureTrim();
        pers.PersNr                   = ps.PersNr.SecureTrim();
        pers.PersNr2                  = ps.PersNr2.SecureTrim();
        pers.PersNr3                  = ps.PersNr3.SecureTrim();
        pers.qstcode                  = ps.Qstcode.SecureTrim();
        pers.qstkinder                = ps.Qstkinder;
        pers.qstnettoaufrechnen       = ps.Qstnettoaufrechnen;
        pers.TechEintritt             = ps.TechEintritt;
        pers.Vorname                  = ps.Vorname.SecureTrim();
        pers.Alleinerziehend          = ps.Alleinerziehend;
        pers.KonkubinatsArt           = ps.KonkubinatsArt;
        // A null custody value stays null; otherwise the value is converted to int.
        pers.KonkubinatsCustody       = ps.KonkubinatsCustody == null ? (int?) null : (int) ps.KonkubinatsCustody;
        pers.ZivilStandGueltigAb      = ps.ZivilStandGueltigAb;
        pers.Partner_RentenBezueger   = ps.Partner_RentenBezueger;
        pers.Partner_Hauptbesch       = ps.Partner_Hauptbesch;
        pers.Partner_BeschVon         = ps.Partner_BeschVon;
        pers.Partner_BeschBis         = ps.Partner_BeschBis;
        pers.Partner_RenteVon         = ps.Partner_RenteVon;
        pers.Partner_RenteBis         = ps.Partner_RenteBis;
        pers.CHTage                   = ps.CHTage;
        pers.lohnblatt_pwd            = ps.LohnblattPwd;
        pers.AHVFreiGrenzeTyp         = ps.AHVFreiGrenzeTyp;
        // Stored as an int flag: true gives 1, and both false and null give 0.
        pers.template                 = ps.IsTemplate == true ? 1 : 0;
        pers.XBorder                  = ps.XBorder;
        session.Save(pers);
        return pers.key_mitarbeiter;
    }

    /// <summary>
    /// Matches the trimmed stored PersNr against the argument, with null treated as an empty
    /// string. Reload forces the query to run before FirstOrDefault. On a hit, the record is
    /// re-read through Data(int); with no match the result carries Key_mitarbeiter -1.
    /// </summary>
    public static PersStruct Data(string persNr)
    {
        var xpcPers = new XPCollection<sal_mitarbeiter>(XpoDefault.Session)
                      {
            Criteria = CriteriaOperator.Parse("Trim(PersNr) == ?", persNr ?? string.Empty)
                      };
        xpcPers.Reload();

        var pers = xpcPers.FirstOrDefault();

        return pers != null ? Data(pers.key_mitarbeiter) : new PersStruct {Key_mitarbeiter = -1 };
    }
    /// <summary>
    /// Reads in its own Session, which is disposed when the method returns, so the struct is built
    /// while the session is open. A missing key yields a default PersStruct rather than one with
    /// key -1.
    /// </summary>
    public static PersStruct Data(int key)
    {
        using var session = new Session();
        var       pers    = session.GetObjectByKey<sal_mitarbeiter>(key);
        return pers == null ? new PersStruct() : new PersStruct(pers);
    }

    /// <summary>
    /// Scans every stored PersNr and strips the prefix defined by the format. It keeps the largest
    /// value that parses as an integer and returns that value plus one, rendered through the
    /// format. Example with the format "MA0000": the prefix ends at index 1. A stored "MA0042"
    /// becomes "0042", which parses as 42, so the result is "MA0043".
    /// </summary>
    public string GetNeuePersnr(Session session = null)
    {
        if (session == null) { session = XpoDefault.Session; }
        var optionen  = new Optionen();
        var x         = optionen.DataStru().PersNrFormat;

        #region Letztes nicht numerisches Zeichen
        // Only '#' and '0' count as digit placeholders. The scan runs from the end and returns the
        // index of the last other character, or -1 for a blank format or one made only of
        // placeholders.
        int LastNonNumeric(string s)
        {
            if(string.IsNullOrWhiteSpace(s))
            {
                return -1;
            }
            for(var i = s.Length - 1; i >= 0; i--)
            {
                if(s[i] != '#' && s[i] != '0')
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
        var posNonNumeric = LastNonNumeric(x);
        var strMax  = 0;
        
        var oxd =
            session.ExecuteQuery(@"SELECT PersNr FROM sal_mitarbeiter ");

        // With a null result or no rows, numbering starts at 1 in the configured format.
        if (oxd?.ResultSet == null || !oxd.ResultSet[0].Rows.Any()) { return string.Format("{0:" + x + "}", strMax + 1); }
        for (var i = 0; i < oxd.ResultSet[0].Rows.Count(); i++)
        {
            #region GetMaxZahlUserExeptOffset
            var s = Convert.ToString(oxd.ResultSet[0].Rows[i].Values[0]);

            #region Prefix weg schneiden
            if(posNonNumeric != -1)
            {
                // Everything up to and including the prefix index is cut off. Values no longer
                // than the prefix become empty and then fail to parse.
                s = s.Length > posNonNumeric ? s.Substring(posNonNumeric + 1) : string.Empty;
            }
            #endregion
            // Non-numeric remainders are skipped, so they never affect the maximum.
            if(int.TryParse(s, out var zahl))
            {
                strMax = Math.Max(strMax, zahl);
            }
            #endregion
        }
        return string.Format("{0:" + x + "}", strMax + 1);
    }
    /// <summary>
    /// DBHelper supplies the key first; -1 from it means no key was obtained. In that case the
    /// method falls back to the largest existing key plus one in the given session, and throws if
    /// that query yields null.
    /// </summary>
    public int GetUniqueKey(Session session = null)
    {
        if (session == null) { session = XpoDefault.Session; }
        var key = -1;

        key = DBHelper.GetUNIQUEKey("sal_mitarbeiter");

        if (key != -1) { return key; }

        var keyObj = new XPQuery<sal_mitarbeiter>(session).Max(t => t.key_mitarbeiter);
        if (keyObj == null) { throw new Exception("ERROR by GetUniqueKey() sal_mitarbeiter"); }

        key = keyObj + 1;

        return key;
    }

    /// <summary>
    /// The salutation's gender code decides the result. A missing salutation or an empty code
    /// defaults to Mann, and any trimmed code other than "M" gives Frau.
    /// </summary>
    public static Geschlecht GetGeschlecht(sal_mitarbeiter_h ma)
    {
        var geschlecht = Geschlecht.Mann;
        if (string.IsNullOrEmpty(ma.FK_Anrede?.geschlecht)) { return geschlecht; }
        if (ma.FK_Anrede.geschlecht.SecureTrim() != "M") { geschlecht = Geschlecht.Frau; }

        return geschlecht;
    }
    /// <summary>
    /// Same rule as the overload above, applied to the sal_mitarbeiter type.
    /// </summary>
    public static Geschlecht GetGeschlecht(sal_mitarbeiter ma)
    {
        var geschlecht = Geschlecht.Mann;
        if (string.IsNullOrEmpty(ma.FK_Anrede?.geschlecht)) { return geschlecht; }
        if (ma.FK_Anrede.geschlecht.SecureTrim() != "M") { geschlecht = Geschlecht.Frau; }

        return geschlecht;
    }
   

    /// <summary>
    /// Returns true only when the record exists, has a salutation and its trimmed code is "M". A
    /// missing record or salutation gives false, unlike GetGeschlecht, which defaults to Mann.
    /// </summary>
    public static bool IstMann(int maKey)
    {
        var pers = DataClass(maKey, null);
        return pers?.FK_Anrede != null && pers.FK_Anrede.geschlecht.SecureTrim() == "M";
    }

  

    /// <summary>
    /// Returns the entry date only when it falls in the requested year. A missing record, a missing
    /// date, or an entry in any other year yields 1 January of that year.
    /// </summary>
    public static DateTime Eintritt(int maKey, int jahr)
    {
        var eintritt = new DateTime(jahr, 1, 1);
        var pers     = DataClass(maKey, null);
        if (pers == null) { return eintritt; }
        if (!pers.bescheintritt.HasValue) { return eintritt; }
        if (Convert.ToDateTime(pers.bescheintritt).Year == jahr) { eintritt = Convert.ToDateTime(pers.bescheintritt); }

        return eintritt;
    }
    /// <summary>
    /// Mirrors Eintritt: it returns the exit date if it falls in the requested year, otherwise 31
    /// December of that year.
    /// </summary>
    public static DateTime Austritt(int maKey, int jahr)
    {
        var austritt = new DateTime(jahr, 12, 31);
        var pers     = DataClass(maKey, null);
        if (pers == null) { return austritt; }
        if (!pers.beschaustritt.HasValue) { return austritt; }
        if (Convert.ToDateTime(pers.beschaustritt).Year == jahr) { austritt = Convert.ToDateTime(pers.beschaustritt); }

        return austritt;
    }

    /// <summary>
    /// Casts the stored integer to Commons.Zivilstand and returns its description. Ledig is used
    /// when the record or its marital status is missing.
    /// </summary>
    public static string Zivilstand(int maKey)
    {
        var               pers = DataClass(maKey, null);
        var zivilstand = Commons.Zivilstand.Ledig;
        if (pers?.FK_Zivilstand != null) { zivilstand = (Commons.Zivilstand) pers.FK_Zivilstand.Value; }

        return zivilstand.GetDescription();
    }
}
