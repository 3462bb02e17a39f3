/*
 * Lightweight person row built from an untyped query result. CreateProxy reads each value by
 * column name through a name-to-index dictionary and converts it. Equals and GetHashCode make two
 * proxies equal whenever their Id matches. Department and code texts come as separate DE, FR, EN
 * and IT properties, and Geschlecht is derived from the stored short code.
 */
using System;
using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class PersonProxy
    {
        public int Id { get; set; }
        public int? StelleKey { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string PersNr { get; set; }
        public string Kuerzel { get; set; }
        public int? Lohnstatus { get; set; }
        public string AbteilungDE { get; set; }
        public string AbteilungFR { get; set; }
        public string AbteilungEN { get; set; }
        public string AbteilungIT { get; set; }
        public string Ort { get; set; }
        public string PLZ { get; set; }
        public string LohncodeDE { get; set; }
        public string LohncodeFR { get; set; }
        public string LohncodeEN { get; set; }
        public string LohncodeIT { get; set; }
        public DateTime Geburtsdatum { get; set; }
        public string GeschlechtKürzel { get; set; }
        /// <summary>
        /// Only a trimmed "M" gives Maennlich; every other code, including an empty string, gives
        /// Weiblich.
        /// </summary>
        public Geschlecht Geschlecht => ("M" == GeschlechtKürzel.SecureTrim()) ? Geschlecht.Maennlich : Geschlecht.Weiblich;
        public bool IsNachzahlungNachAustritt { get; set; }

        /// <summary>
        /// One proxy from a result row, read by the column names of Mitarbeiter.GetEmployeeProxies.
        /// </summary>
        public static PersonProxy CreateProxy(object[] values, Dictionary<string, int> columns)
        {
            // values is indexed by position and columns maps each column name to that position; a
            // name absent from columns makes the dictionary indexer throw KeyNotFoundException.
            object V(string name) => values[columns[name]];
            // The as cast turns any non-string cell into null instead of throwing.
            string S(string name) => V(name) as string;
            // The two nullable ints and the flag check for null before converting, so a null cell
            // gives null or false. GebDatum is converted directly, and Convert.ToDateTime turns a
            // null into DateTime.MinValue.
            return new PersonProxy
            {
                Id = Convert.ToInt32(V("key_mitarbeiter")),
                StelleKey = V("Key_MaStelle") == null ? (int?)null : Convert.ToInt32(V("Key_MaStelle")),
                Name = S("Name"),
                Vorname = S("Vorname"),
                PersNr = S("PersNr"),
                Kuerzel = S("Kuerzel"),
                Lohnstatus = V("FK_Lohnstatus") == null ? (int?)null : Convert.ToInt32(V("FK_Lohnstatus")),
                IsNachzahlungNachAustritt = V("NachzahlungNachAustritt") != null && Convert.ToBoolean(V("NachzahlungNachAustritt")),
                AbteilungDE = S("AbteilungDE"),
                AbteilungFR = S("AbteilungFR"),
                AbteilungIT = S("AbteilungIT"),
                AbteilungEN = S("AbteilungEN"),
                Ort = S("ort"),
                PLZ = S("plz"),
                LohncodeDE = S("LohncodeDE"),
                LohncodeFR = S("LohncodeFR"),
                LohncodeIT = S("LohncodeIT"),
                LohncodeEN = S("LohncodeEN"),
                GeschlechtKürzel = S("geschlecht"),
                Geburtsdatum = Convert.ToDateTime(V("GebDatum"))
            };
        }

        /// <summary>
        /// Identity is Id alone: two proxies for the same key with different names, StelleKey or
        /// dates compare equal, so a set keeps only one of them.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && Id.Equals(((PersonProxy)obj).Id);
        }

        /// <summary>
        /// Hashes the same Id that Equals compares, which keeps hash-based collections consistent
        /// with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
