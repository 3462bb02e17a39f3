/*
 * Turns the rows of one SQL query into a list of short-time work compensation entries, with at
 * most one entry per employee. Build runs the text from BuildQuery on the default XPO session and
 * maps each result row to a typed KurzarbeitEntryRow by column name. It then groups the rows by
 * employee key. An employee yields an entry only when it has a Lohnjournal row and no
 * VwSfKurzarbeitEntschaedigungOhneLohn row.
 */
using System.Linq;
using Payroll.DataAccess.Extensions;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model;

namespace MIVORIO.BIZ.Reports.KAEntschadigungs
{
    public class KAEntschädigungsDevExpressModelBuilder : KAEntschädigungsModelBuilderBase
    {
        /// <summary>
        /// Builds a new list on each call. The list is empty when the query returns no rows or when
        /// no employee passes the filter below.
        /// </summary>
        public override System.Collections.Generic.List<KurzarbeitEntry> Build()
        {
            var kaEntschädigungsList = new System.Collections.Generic.List<KurzarbeitEntry>();

            // The query text comes from the base class, so its column aliases must match the names
            // looked up row by row below.
            var sql = BuildQuery();
            var result = DevExpress.Xpo.XpoDefault.Session.ExecuteQueryWithMetadata(sql);
            // The first result set is used only for its column names, which become a name-to-index
            // lookup. The data rows are read from the second result set.
            var columnNames = result.ResultSet[0].ColumnNames();

            // Values are cast directly, so a null or a value of another type in a non-nullable
            // column such as KeyMitarbeiter, Pensum or Betrag makes the cast throw. Only the
            // string columns and the two DateTime? columns accept null.
            var kaList = (from row in result.ResultSet[1].Rows
                          let keyMitarbeiter = (int)row.Values[columnNames["KeyMitarbeiter"]]
                          let name = (string)row.Values[columnNames["Name"]]
                          let vorname = (string)row.Values[columnNames["Vorname"]]
                          let ahvNr = (string)row.Values[columnNames["AHVNr"]]
                          let gebDatum = (System.DateTime?)row.Values[columnNames["Geburtsdatum"]]
                          let austrittsDatum = (System.DateTime?)row.Values[columnNames["Austritt"]]
                          let pensum = (double)row.Values[columnNames["Pensum"]]
                          let lohnartKey = (int)row.Values[columnNames["Lohnart"]]
                          let lohnartDE = (string)row.Values[columnNames["LohnartBezeichnungDE"]]
                          let lohnartFR = (string)row.Values[columnNames["LohnartBezeichnungFR"]]
                          let lohnartIT = (string)row.Values[columnNames["LohnartBezeichnungIT"]]
                          let lohnartEN = (string)row.Values[columnNames["LohnartBezeichnungEN"]]
                          let betrag = (double)row.Values[columnNames["Betrag"]]
                          let abrechnungsdatum = (System.DateTime)row.Values[columnNames["Abrechnungsdatum"]]
                          let typJahresAuswertung = (int)row.Values[columnNames["TypJahresauswertung"]]
                          let clientCaption = (string)row.Values[columnNames["ClientCaption"]]
                          let clientCity = (string)row.Values[columnNames["ClientCity"]]
                          let clientCountry = (string)row.Values[columnNames["ClientCountry"]]
                          let clientStreet = (string)row.Values[columnNames["ClientStreet"]]
                          let clientZip = (string)row.Values[columnNames["ClientZIP"]]
                          let llBezeichnung = (string)row.Values[columnNames["LLBezeichnung"]]
                          select new KurzarbeitEntryRow
                          {
                              KeyMitarbeiter = keyMitarbeiter,
                              Name = name,
                              Vorname = vorname,
                              AHVNr = ahvNr,
                              Geburtsdatum = gebDatum,
                              Austrittsdatum = austrittsDatum,
                              Arbeitspensum = pensum,
                              LohnartKey = lohnartKey,
                              LohnartBezeichnungDE = lohnartDE,
                              LohnartBezeichnungFR = lohnartFR,
                              LohnartBezeichnungIT = lohnartIT,
                              LohnartBezeichnungEN = lohnartEN,
                              LohnlaufBezeichnung = llBezeichnung,
                              Betrag = betrag,
                              Typ = (Commons.TypJahresAuswertung)typJahresAuswertung,
                              Abrechnungsdatum = abrechnungsdatum,
                              ClientCaption = clientCaption,
                              ClientCity = clientCity,
                              ClientCountry = clientCountry,
                              ClientStreet = clientStreet,
                              ClientZip = clientZip
                          }).GroupBy(o => o.KeyMitarbeiter)
                .ToDictionary(g => g.Key, g => g.ToList());

            // Each employee key appears once here because the rows were grouped. Within a group,
            // only the first row of each type is used.
            foreach (var entry in kaList)
            {
                var value = entry.Value;

                // Get the lohnjournal entry and KU entry of the employee
                var lohnjournalEntry = value.FirstOrDefault(x => x.Typ == Commons.TypJahresAuswertung.Lohnjournal);
                // kuEntry may be null when the employee has no compensation row, and it is passed
                // to the KurzarbeitEntry constructor as null.
                var kuEntry = value.FirstOrDefault(x => x.Typ == Commons.TypJahresAuswertung.VwSfKurzarbeitEntschaedigung);

                var kaEntry =
                    value.FirstOrDefault(x =>
                        x.Typ == Commons.TypJahresAuswertung.VwSfKurzarbeitEntschaedigungOhneLohn);

                // Example: Lohnjournal plus VwSfKurzarbeitEntschaedigung rows give one entry.
                // Lohnjournal plus an OhneLohn row give none. Only compensation rows without a
                // Lohnjournal row also give none.
                if (lohnjournalEntry != null && kaEntry == null)
                {
                    kaEntschädigungsList.Add(new KurzarbeitEntry(lohnjournalEntry, kuEntry));
                }
            }

            return kaEntschädigungsList;
        }
    }
}
