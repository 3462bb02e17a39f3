/*
 * Holds one firm record as a flat set of public auto-properties with no logic, validation or
 * defaults beyond those of the language, so each value is exactly what the filling code assigns.
 * Links to other records are held only as nullable integer keys in the fk_ members, so null means
 * no link rather than key zero. Audit data appears twice: once as the erfasstvon/erfasstam and
 * lastmodified pairs, and once as the insertdate, insertuser and insertmachine trio next to
 * fromdate and todate.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Value-typed members such as key_firma, isvorgabe, isendstufe and Arbeitszeit read as zero
    /// when never assigned, while strings and nullable members read as null.
    /// </summary>
    public class FirmaStruct
    {


        public int key_firma { get; set; }
        public string bezeichnung { get; set; }
        public string zusatzbezeichnung1 { get; set; }
        public string kuerzel { get; set; }
        public string zusatzbezeichnung2 { get; set; }
        public string strasse { get; set; }
        public string telefon1 { get; set; }
        public string telefon2 { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
        public int? fk_plzortnr { get; set; }
        public string lohnverantname { get; set; }
        public string lohnverantvorname { get; set; }
        public string lohnveranttelefon { get; set; }
        /// <summary>
        /// The lohnverant and finanzverant groups have the same shape: name, vorname and telefon
        /// strings, a nullable department key and, further down, a nullable anrede key.
        /// </summary>
        public int? fk_lohnverantabteilung { get; set; }
        public string erfasstvon { get; set; }
        public DateTime? erfasstam { get; set; }
        public string lastmodified_von { get; set; }
        public DateTime? lastmodified_am { get; set; }
        /// <summary>
        /// isvorgabe and isendstufe are stored as int rather than bool, so any test of them is a
        /// numeric comparison in the calling code.
        /// </summary>
        public int isvorgabe { get; set; }
        public int isendstufe { get; set; }
        public string finanzverantname { get; set; }
        public string finanzverantvorname { get; set; }
        public string finanzveranttelefon { get; set; }
        public int? fk_finanzverantabteilung { get; set; }
        public string notizen { get; set; }
        public string strassezusatz { get; set; }
        public string reserve1 { get; set; }
        public int? fk_finanzverantabtnr { get; set; }
        public int? visible { get; set; }
        public int? fk_lohnverantanrede { get; set; }
        public int? fk_finanzverantanrede { get; set; }
        public DateTime? fromdate { get; set; }
        public DateTime? todate { get; set; }
        public DateTime? insertdate { get; set; }
        public string insertuser { get; set; }
        public string insertmachine { get; set; }
        /// <summary>
        /// The same remark is held four times, once per suffix DE, FRA, ITA and ENG; nothing here
        /// picks the variant for a given language.
        /// </summary>
        public string loblattbemerkstatischDE { get; set; }
        public string loblattbemerkstatischFRA { get; set; }
        public string loblattbemerkstatischITA { get; set; }
        public string loblattbemerkstatischENG { get; set; }
        public string UID { get; set; }
        public string HRNR { get; set; }
        public double Arbeitszeit { get; set; }
        public string FAKMitgliedNr { get; set; }
        public string FAKNr { get; set; }
        public int? Lohnvereinbarung { get; set; }
        public string LohnverantEmail { get; set; }
        /// <summary>
        /// The Treuhand block keeps its address as separate strings, TreuhandPlz and TreuhandOrt
        /// included, instead of a key like fk_plzortnr.
        /// </summary>
        public string TreuhandName { get; set; }
        public string TreuhandZusatz { get; set; }
        public string TreuhandStrasse { get; set; }
        public string TreuhandOrt { get; set; }
        public string TreuhandUidBfs { get; set; }
        public string TreuhandAbteilung { get; set; }
        public string TreuhandPlz { get; set; }

    }
}
