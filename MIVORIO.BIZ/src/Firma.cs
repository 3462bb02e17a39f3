/*
 * Reads and writes the company record with key STD_FIRMA_KEY. Bezeichnung and DataStruct open
 * their own Session, fetch the record and copy its values out, passing strings through SecureTrim.
 * Save fetches the record through the default session and copies every FirmaStruct field back. It
 * resolves department and postcode keys to referenced objects through Abteilung.Data and
 * PLZOrt.Data, then saves. FirmaStruct is the plain exchange shape between the company form and
 * the sal_firma row.
 */
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class Firma : Basis
    {

        /// <summary>
        /// Every lookup in this class uses this key, so only that one company row is read or
        /// written.
        /// </summary>
        public const int STD_FIRMA_KEY = 1;

        /// <summary>
        /// The using declaration disposes the new session when the method returns. The
        /// null-conditional operator makes the result null when no company record is found.
        /// </summary>
        public static string Bezeichnung()
        {
            using var session = new Session();
            return StandardFirmaData(session)?.bezeichnung.SecureTrim();
        }

        /// <summary>
        /// Reads through the shared default session, so the returned object stays tied to that
        /// session and can be saved from it.
        /// </summary>
        public static sal_firma StandardFirmaData() => StandardFirmaData(DevExpress.Xpo.XpoDefault.Session);

        /// <summary>
        /// A null session gives null instead of a lookup.
        /// </summary>
        public static sal_firma StandardFirmaData(Session session) => session?.GetObjectByKey<sal_firma>(STD_FIRMA_KEY);

        /// <summary>
        /// Übernehme Informationen von der Firma in die sql Datenbank
        /// </summary>
        /// <param name="fs">Struktur mit den Daten aus dem Firmeninformationsformular</param>
        public void Save(FirmaStruct fs)
        {
            // The company record must already exist; this method changes it but never creates one.
            var data= StandardFirmaData();


            data.bezeichnung = fs.bezeichnung;
            data.email = fs.email;
            data.fax = fs.fax;
            data.finanzverantname = fs.finanzverantname;
            data.finanzveranttelefon = fs.finanzveranttelefon;
            data.finanzverantvorname = fs.finanzverantvorname;
            // The struct carries plain keys, and these helpers turn them into the referenced
            // objects the record stores.
            data.fk_finanzverantabteilung = Abteilung.Data(fs.fk_finanzverantabteilung);
            data.fk_finanzverantabtnr = fs.fk_finanzverantabtnr;
            data.fk_finanzverantanrede = fs.fk_finanzverantanrede;
            data.fk_lohnverantabteilung = Abteilung.Data(fs.fk_lohnverantabteilung);
            data.fk_lohnverantanrede = fs.fk_lohnverantanrede;
            data.fk_plzortnr = PLZOrt.Data(fs.fk_plzortnr);
            // key_firma is copied as well, so the struct must carry the key it was read with.
            data.key_firma = fs.key_firma;
            data.kuerzel = fs.kuerzel;
            data.lohnverantname = fs.lohnverantname;
            data.lohnveranttelefon = fs.lohnveranttelefon;
            data.lohnverantvorname = fs.lohnverantvorname;
            data.lohnverantemail = fs.LohnverantEmail;
            data.notizen = fs.notizen;
            data.reserve1 = fs.reserve1;
            data.strasse = fs.strasse;
            data.strassezusatz = fs.strassezusatz;
            data.telefon1 = fs.telefon1;
            data.telefon2 = fs.telefon2;
            data.visible = fs.visible;
            data.zusatzbezeichnung1 = fs.zusatzbezeichnung1;
            data.zusatzbezeichnung2 = fs.zusatzbezeichnung2;
            data.loblattbemerkstatischDE = fs.loblattbemerkstatischDE;
            data.loblattbemerkstatischFRA = fs.loblattbemerkstatischFRA;
            data.loblattbemerkstatischITA = fs.loblattbemerkstatischITA;
            data.loblattbemerkstatischENG = fs.loblattbemerkstatischENG;
            data.UID = fs.UID;
            data.HRNR = fs.HRNR;
            data.Arbeitszeit = fs.Arbeitszeit;
            data.FAKMitgliedNr = fs.FAKMitgliedNr;
            data.FAKNr = fs.FAKNr;
            data.Lohnvereinbarung = fs.Lohnvereinbarung;
            // The Treuhand fields map by meaning, not by name: TreuhandZusatz goes to
            // treuhandNameZusatz and TreuhandUidBfs goes to treuhandUID.
            data.treuhandName = fs.TreuhandName;
            data.treuhandNameZusatz = fs.TreuhandZusatz;
            data.treuhandStrasse = fs.TreuhandStrasse;
            data.treuhandOrt = fs.TreuhandOrt;
            data.treuhandUID = fs.TreuhandUidBfs;
            data.treuhandAbteilung = fs.TreuhandAbteilung;
            data.treuhandPlz = fs.TreuhandPlz;
            // Strings are stored exactly as given; trimming happens only when reading in
            // DataStruct and Bezeichnung.
            data.Save();
        }

        /// <summary>
        /// The session is disposed at the end, so the struct receives only values and keys, never
        /// persistent objects. This is why references are reduced to their key fields.
        /// </summary>
        public virtual FirmaStruct DataStruct()
        {
            var ret = new FirmaStruct();

            using var session = new Session();
            var dataFirma = StandardFirmaData(session);
            ret.bezeichnung = dataFirma.bezeichnung.SecureTrim();
            ret.email = dataFirma.email.SecureTrim();
            ret.fax = dataFirma.fax.SecureTrim();
            ret.finanzverantname = dataFirma.finanzverantname.SecureTrim();
            ret.finanzveranttelefon = dataFirma.finanzveranttelefon.SecureTrim();
            ret.finanzverantvorname = dataFirma.finanzverantvorname.SecureTrim();
            // A missing reference gives a null key, not an exception.
            ret.fk_finanzverantabteilung = dataFirma.fk_finanzverantabteilung?.key_abteilung;
            ret.fk_finanzverantabtnr = dataFirma.fk_finanzverantabtnr;
            ret.fk_finanzverantanrede = dataFirma.fk_finanzverantanrede;
            ret.fk_lohnverantabteilung = dataFirma.fk_lohnverantabteilung?.key_abteilung;
            ret.fk_lohnverantanrede = dataFirma.fk_lohnverantanrede;
            ret.fk_plzortnr = dataFirma.fk_plzortnr?.key_plzortnr;
            ret.key_firma = dataFirma.key_firma;
            ret.kuerzel = dataFirma.kuerzel.SecureTrim();
            ret.lohnverantname = dataFirma.lohnverantname.SecureTrim();
            ret.lohnveranttelefon = dataFirma.lohnveranttelefon.SecureTrim();
            ret.lohnverantvorname = dataFirma.lohnverantvorname.SecureTrim();
            ret.LohnverantEmail = dataFirma.lohnverantemail.SecureTrim();
            ret.notizen = dataFirma.notizen.SecureTrim();
            ret.reserve1 = dataFirma.reserve1.SecureTrim();
            ret.strasse = dataFirma.strasse.SecureTrim();
            ret.strassezusatz = dataFirma.strassezusatz.SecureTrim();
            ret.telefon1 = dataFirma.telefon1.SecureTrim();
            ret.telefon2 = dataFirma.telefon2.SecureTrim();
            // Non-string fields such as visible, Arbeitszeit and Lohnvereinbarung are copied
            // unchanged, without trimming.
            ret.visible = dataFirma.visible;
            ret.zusatzbezeichnung1 = dataFirma.zusatzbezeichnung1.SecureTrim();
            ret.zusatzbezeichnung2 = dataFirma.zusatzbezeichnung2.SecureTrim();
            ret.loblattbemerkstatischDE = dataFirma.loblattbemerkstatischDE.SecureTrim();
            ret.loblattbemerkstatischFRA = dataFirma.loblattbemerkstatischFRA.SecureTrim();
            ret.loblattbemerkstatischITA = dataFirma.loblattbemerkstatischITA.SecureTrim();
            ret.loblattbemerkstatischENG = dataFirma.loblattbemerkstatischENG.SecureTrim();
            ret.UID = dataFirma.UID.SecureTrim();
            ret.HRNR = dataFirma.HRNR.SecureTrim();
            ret.Arbeitszeit = dataFirma.Arbeitszeit;
            ret.FAKMitgliedNr = dataFirma.FAKMitgliedNr.SecureTrim();
            ret.FAKNr = dataFirma.FAKNr.SecureTrim();
            ret.Lohnvereinbarung = dataFirma.Lohnvereinbarung;
            ret.TreuhandName = dataFirma.treuhandName.SecureTrim();
            ret.TreuhandZusatz = dataFirma.treuhandNameZusatz.SecureTrim();
            ret.TreuhandStrasse = dataFirma.treuhandStrasse.SecureTrim();
            ret.TreuhandOrt = dataFirma.treuhandOrt.SecureTrim();
            ret.TreuhandUidBfs = dataFirma.treuhandUID.SecureTrim();
            ret.TreuhandAbteilung = dataFirma.treuhandAbteilung.SecureTrim();
            ret.TreuhandPlz = dataFirma.treuhandPlz.SecureTrim();

            return ret;
        }

#region Unique

        /// <summary>
        /// The same pattern as the other classes: DBHelper first, and if it returns -1, the highest
        /// key_firma plus one.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            int ReturnU = -1;

            ReturnU = DBHelper.GetUNIQUEKey("sal_firma");
            if (ReturnU == -1)
                ReturnU = new XPQuery<sal_firma>(session).Max(t => t.key_firma) + 1;
            return ReturnU;
        }

#endregion

    }

}
