using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Searching in the DB and return the Mitarbeiter with UVG and the required data.
        /// </summary>
        /// <returns></returns>
        public List<MitarbeiterMitLc> GetUvgMitarbeiter()
        {
            // Returns the employees with accident insurance together with the data the insurer
            // change reports need; a result with no real rows gives an empty list.
            Logger.Debug("Getting UVG Mitarbeiter");

            // The unit of work exists only for the read and is disposed on every return path,
            // including the early empty return.
            using (var uow = new UnitOfWork())
            {
                var mitarbeiterList = uow.ExecuteQueryWithMetadata(Mitarbeiter_UVG_Query);

                // ResultSet[0] holds the column metadata and ResultSet[1] the data rows; both must
                // exist or the indexing throws.
                var columnNames = mitarbeiterList.ResultSet[0].ColumnNames();
                // A query that matches nobody can still return one row with only nulls; treating
                // it as empty avoids building an employee with PersonalNummer 0 from it.
                var allEmpty = mitarbeiterList.ResultSet[1].Rows.All(x => x.Values.All(c => c is null));
                if (allEmpty)
                {
                    return new List<MitarbeiterMitLc>();
                }

                // Each field is looked up by column name in ResultSet[0], so the query's column
                // order can change freely, but a renamed column gives IndexOf -1 and the row read
                // throws.
                var mitarbeiterListMitLc = (from row in mitarbeiterList.ResultSet[1].Rows
                                            let personalNummer = Convert.ToInt32(row.Values[columnNames.IndexOf("PersonalNummer")])
                                            let nachname = row.Values[columnNames.IndexOf("Nachname")] as string
                                            let vorname = row.Values[columnNames.IndexOf("Vorname")] as string
                                            let sozialversicherungsnummer = row.Values[columnNames.IndexOf("Sozialversicherungsnummer")] as string
                                            let geburtsdatum = row.Values[columnNames.IndexOf("Geburtsdatum")] as DateTime?
                                            let geschlecht = row.Values[columnNames.IndexOf("Geschlecht")] as string
                                            let name1 = row.Values[columnNames.IndexOf("Name1")] as string
                                            let name2 = row.Values[columnNames.IndexOf("Name2")] as string
                                            let name3 = row.Values[columnNames.IndexOf("Name3")] as string
                                            let postfach = row.Values[columnNames.IndexOf("Postfach")] as string
                                            let strasse = row.Values[columnNames.IndexOf("Strasse")] as string
                                            let hausNummer = row.Values[columnNames.IndexOf("HausNummer")] as string
                                            let addressZusatz = row.Values[columnNames.IndexOf("AddressZusatz")] as string
                                            let postleitzahl = row.Values[columnNames.IndexOf("Postleitzahl")] as string
                                            let ort = row.Values[columnNames.IndexOf("Ort")] as string
                                            let auslaendergruppe = row.Values[columnNames.IndexOf("Ausländergruppe")] as string
                                            let aufenthaltsstatus = row.Values[columnNames.IndexOf("Aufenthaltsstatus")] as string
                                            let ahv13 = row.Values[columnNames.IndexOf("AHV13")] as string
                                            let alvKasse = row.Values[columnNames.IndexOf("ALVKasse")] as string
                                            let uvgNummer = row.Values[columnNames.IndexOf("UVGNummer")] as string
                                            let fakNummer = row.Values[columnNames.IndexOf("FAKNummer")] as string
                                            let standort = row.Values[columnNames.IndexOf("Standort")] as int?
                                            let ausgetretenAm = row.Values[columnNames.IndexOf("AusgetretenAm")] as DateTime?
                                            let wochenstunden = row.Values[columnNames.IndexOf("Wochenstunden")] as string
                                            let zahlungsfrequenz = row.Values[columnNames.IndexOf("Zahlungsfrequenz")] as string
                                            select new MitarbeiterMitLc
                                            {
                                                // Only PersonalNummer is converted unconditionally,
                                                // so a row with a null PersonalNummer throws; every
                                                // other field may be null.
                                                PersonalNummer = personalNummer,
                                                Nachname = nachname,
                                                Vorname = vorname,
                                                Name1 = name1,
                                                Name2 = name2,
                                                Name3 = name3,
                                                Postfach = postfach,
                                                Strasse = strasse,
                                                Hausnummer = hausNummer,
                                                AddressZusatz = addressZusatz,
                                                Postleitzahl = postleitzahl,
                                                Ort = ort,
                                                Ausländergruppe = auslaendergruppe,
                                                Aufenthaltsstatus = aufenthaltsstatus,
                                                AHV13 = ahv13,
                                                ALVKasse = alvKasse,
                                                UVGNummer = uvgNummer,
                                                FAKNummer = fakNummer,
                                                Geschlecht = geschlecht != null ? (Geschlecht)Enum.Parse(typeof(Geschlecht), geschlecht) : default(Geschlecht),
                                                Sozialversicherungsnummer = sozialversicherungsnummer,
                                                Wochenstunden = wochenstunden != null ? (uint?)Convert.ToDouble(wochenstunden) : null,
                                                Zahlungsfrequenz = zahlungsfrequenz != null ? (PaymentFrequency)Enum.Parse(typeof(PaymentFrequency), zahlungsfrequenz) : default(PaymentFrequency),
                                                Standort = standort,
                                                Geburtstag = geburtsdatum,
                                                AusgetretenAm = ausgetretenAm
                                            })
                                           .ToList();

                Logger.Debug($"Found {mitarbeiterListMitLc.Count} UVG Mitarbeiter");
                return mitarbeiterListMitLc;
            }
        }
    }
}
