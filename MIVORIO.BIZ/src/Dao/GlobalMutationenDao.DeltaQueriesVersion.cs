/*
 * Reads wage type assignment data in three ways, using the XPO default session's database
 * connection. GetMlaForVersBes runs three delta queries and merges their rows into one
 * MitarbeiterLohnart per parsed key. GetEntriesForMutationen runs one raw SQL statement that joins
 * assignments to employees, per-language wage type and department texts, history rows and company
 * location. It maps each row to an MlaToPostBo by column name.
 * GetEntriesForStageBerechnungsmutation returns a query object's result unchanged. All query
 * objects are created once in the constructor and reused on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using Payroll.Model.Queries;
using MIVORIO.BIZ.Queries;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Query objects set only in the constructor and read by the methods below; readonly keeps
        /// them from being swapped after construction.
        /// </summary>
        private readonly LoAVersBesIDeDeltaQuery loaVersBesIDeDeltaQuery;
        private readonly LoAVersBesIFrDeltaQuery loaVersBesIFrDeltaQuery;
        private readonly LoAVersBesIEnDeltaQuery loaVersBesIEnDeltaQuery;
        private readonly LoAVersBesILitDeltaQuery loaVersBesILitDeltaQuery;
        private readonly MlaStageBerechnungsmutationQuery mlaStageBerechnungsmutationQuery;

        /// <summary>
        /// Reads DevExpress.Xpo.Session.DefaultSession.Connection at construction time and passes
        /// it to all five queries. The connection they receive is the one the default session has
        /// when this DAO is created, not when a method later runs.
        /// </summary>
        public GlobalMutationenDao()
        {
            loaVersBesIDeDeltaQuery = new LoAVersBesIDeDeltaQuery(DevExpress.Xpo.Session.DefaultSession.Connection);
            loaVersBesIFrDeltaQuery = new LoAVersBesIFrDeltaQuery(DevExpress.Xpo.Session.DefaultSession.Connection);
            loaVersBesIEnDeltaQuery = new LoAVersBesIEnDeltaQuery(DevExpress.Xpo.Session.DefaultSession.Connection);
            loaVersBesILitDeltaQuery = new LoAVersBesILitDeltaQuery(DevExpress.Xpo.Session.DefaultSession.Connection);
            mlaStageBerechnungsmutationQuery = new MlaStageBerechnungsmutationQuery(DevExpress.Xpo.Session.DefaultSession.Connection);
        }

        /// <summary>
        /// Merges the De, Fr and En delta rows into a dictionary keyed by the parsed lad_lma_key.
        /// If all three queries return nothing, the dictionary is empty.
        /// </summary>
        public Dictionary<int, MitarbeiterLohnart> GetMlaForVersBes()
        {
            var result = new Dictionary<int, MitarbeiterLohnart>();
            // The three queries run one after another as separate Execute calls. Their results are
            // combined only in memory.
            var loaVersBesIDeDelta = loaVersBesIDeDeltaQuery.Execute();
            var loaVersBesIFrDelta = loaVersBesIFrDeltaQuery.Execute();
            var loaVersBesIEnDelta = loaVersBesIEnDeltaQuery.Execute();

            // The concatenation order decides which row wins, because later duplicates are
            // skipped. A key found in the De results beats Fr, and Fr beats En. Example: De has
            // key "7" with lad_betrag "10" and En has key "7" with "12"; the result maps 7 to
            // Betrag 10.
            var alleDelta = loaVersBesIDeDelta.Concat(loaVersBesIFrDelta)
                .Concat(loaVersBesIEnDelta)
                .ToList();
            foreach (var loaDelta in alleDelta)
            {
                // The TryParse result is ignored. A null or non-numeric lad_lma_key leaves mlaKey
                // at 0, so all such rows compete for key 0 and only the first one is kept.
                Int32.TryParse(loaDelta.lad_lma_key, out int mlaKey);
                // The first occurrence of a key is kept. Later rows with the same key are dropped
                // without comparing their dates or amounts.
                if (result.ContainsKey(mlaKey))
                {
                    continue;
                }
                // Betrag is parsed with the NumberFormatter culture, not the thread culture, so
                // that culture decides the decimal separator. A null or empty lad_betrag becomes
                // 0. Any other text that is not a number makes Convert.ToDecimal throw a
                // FormatException, which ends the whole method without a partial result.
                var mla = new MitarbeiterLohnart
                {
                    Key = mlaKey,
                    LohnCodeHistoryKey = loaDelta.lac_lac_key,
                    LohnCodeVon = loaDelta.lad_datum.Value,
                    Betrag = String.IsNullOrEmpty(loaDelta.lad_betrag) ? 0 : Convert.ToDecimal(loaDelta.lad_betrag, MIVORIO.BIZ.Formatters.NumberFormatter.CultureInfo)
                };
                if (result.ContainsKey(mlaKey))
                    result[mlaKey] = mla;
                else
                    result.Add(mlaKey, mla);
            }
            return result;
        }

        /// <summary>
        /// Returns one MlaToPostBo per distinct SQL row, ordered by employee name, first name,
        /// history start date, Lohncode and BETRAG. An assignment with several history rows appears
        /// once per history row. An assignment with no history appears once, with null
        /// LohncodeHistoryKey, LohncodeVon and LohncodeBis.
        /// </summary>
        public List<MlaToPostBo> GetEntriesForMutationen()
        {
            var result = new List<MlaToPostBo>();
            // The INNER JOIN on MITARBEITER drops assignments that have no matching employee.
            // Every other join is LEFT OUTER, so a missing text, department or location yields
            // NULL columns instead of removing the row. Each text column is chosen through
            // MASS_ATTACHMENTS_LINK by a fixed M_Att value and M_Type. Those scalar subqueries in
            // the ON clauses must return at most one row, or SQL Server raises an error. With
            // (nolock), reads take no shared locks and may include uncommitted changes.
            string sql = @"
SELECT DISTINCT 
    [mla].[KEY] as [KeyMitarbeiter],
	[ma].[PersNr], 
    [ma].[Name],
    [ma].[Vorname],
    [ma].[GEBDATUM],
	[ma].[Kuerzel],
	[ma].[Geschlecht],
	[abteilung].[AbteilungDE],
	[abteilung].[AbteilungFR],
	[abteilung].[AbteilungEN],
	[abteilung].[AbteilungIT],
	[OrtlFirmaDatevKassStelle].[Ort],
	[OrtlFirmaDatevKassStelle].[Plz],
	[LA].[LohncodeDE],
	[LA].[LohncodeFR],
	[LA].[LohncodeEN],
	[LA].[LohncodeIT],
	[VersicherungDE],
	[VersicherungFR],
	[VersicherungEN],
	[LohncodeVersDE],
	[LohncodeVersFR],
	[LohncodeVersEN],
	[LohncodeVersIT],
	[loh].key as LohncodeHistoryKey,
    [loh].[lohn_code_von] as [LohncodeVon],
	[loh].[lohn_code_bis] as [LohncodeBis],
	[mla].[Lohncode],
	[mla].[BETRAG]
FROM [MITARBEITERLOHNART] AS [mla] with (nolock)
INNER JOIN [MITARBEITER] AS [ma] with (nolock) ON [ma].[KEY] = [mla].[LOHNMITARBEITER]
LEFT OUTER JOIN (SELECT 
	[LOHNART].[KEY] AS [LOHNART_KEY],
    [LOHNART].PA_LANGLGZ AS LohncodeDE,
    [LOHNART].PA_LLGZKURZF AS LohncodeFR,
    [LOHNART].PA_LANGLGZ_ENGLISH AS LohncodeEN,
    [LOHNART].PA_TEXT_IT AS LohncodeIT,
    [versdeLt].COMMENT AS VersicherungDE,
    [versFrnLt].COMMENT AS VersicherungFR,
    [versEnnLt].COMMENT AS VersicherungEN,
    [LOHNART].PA_LLGZKEY AS LohncodeVersDE,
    [LOHNART].PA_LGRUPP AS LohncodeVersFR,
    [LOHNART].PA_LLGZPRINT AS LohncodeVersEN,
    [LOHNART].PA_LLGZBEZ AS LohncodeVersIT								
FROM [LOHNART]  with (nolock)
LEFT OUTER JOIN [LOHNART_ATTACHMENT] AS [versdeLo]  with (nolock) ON [versdeLo].[KEY] = (
	select M_Ref 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = '2C1AB955-AE4D-4B57-9A48-02C5E68BA2CC'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'LOHNART_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [LOHNART].[KEY]
)
LEFT OUTER JOIN [LOHNART_ATTACHMENT] AS [versFrnLo]  with (nolock) ON [versFrnLo].[KEY] = (
	select M_Ref 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = 'B861A544-4439-4CB4-B25E-024AF21BBBB3'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'LOHNART_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [LOHNART].[KEY]
)
LEFT OUTER JOIN [LOHNART_ATTACHMENT] AS [versEnnLo]  with (nolock) ON [versEnnLo].[KEY] = (
	select M_Ref 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = 'B4B2CF2E-461F-4DBC-85C5-0B4C91A81F72'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'LOHNART_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [LOHNART].[KEY]
   )
LEFT OUTER JOIN [LOHNART_TEXTATTACHMENT] AS [versdeLt]  with (nolock) ON [versdeLt].[KEY] = [versdeLo].[PA_TEXTATTACHMENT]
LEFT OUTER JOIN [LOHNART_TEXTATTACHMENT] AS [versFrnLt]  with (nolock) ON [versFrnLt].[KEY] = [versFrnLo].[PA_TEXTATTACHMENT]
LEFT OUTER JOIN [LOHNART_TEXTATTACHMENT] AS [versEnnLt]  with (nolock) ON [versEnnLt].[KEY] = [versEnnLo].[PA_TEXTATTACHMENT]
) AS [LA] ON [LA].[LOHNART_KEY] = [mla].[LOHNART]
left outer join MITARBEITERLOHNART_HISTORY AS loh with (nolock) on loh.mla_key = [mla].[KEY]
LEFT OUTER JOIN (SELECT
	[MA_ATTACHMENT].[KEY] AS [ABT_KEY],
    [AbteilungDe].[COMMENT] AS [AbteilungDE],
    [AbteilungFr].[COMMENT] AS [AbteilungFR],
    [AbteilungEn].[COMMENT] AS [AbteilungEN],
    [AbteilungIt].[COMMENT] AS [AbteilungIT]
FROM [MA_ATTACHMENT]  with (nolock)
LEFT OUTER JOIN [MA_ATTACHMENT] AS [AbteilungDeLink]  with (nolock) ON [AbteilungDeLink].[KEY] =  (
	select M_Att 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = '178476A9-FA80-444E-9D58-1462BD82792D'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'MITARBEITER_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [MA_ATTACHMENT].[KEY]
)
LEFT OUTER JOIN [MA_ATTACHMENT] AS [AbteilungFrLink]  with (nolock) ON [AbteilungFrLink].[KEY] =  (
	select M_Att 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = 'BE13D48D-113E-4F28-A933-4D1A63540902'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'MITARBEITER_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [MA_ATTACHMENT].[KEY]
)
LEFT OUTER JOIN [MA_ATTACHMENT] AS [AbteilungEnLink]  with (nolock) ON [AbteilungEnLink].[KEY] =  (
	select M_Att 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = '13E32BC3-C940-420E-B32D-C4A91EABCDD4'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'MITARBEITER_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [MA_ATTACHMENT].[KEY]
)
LEFT OUTER JOIN [MA_ATTACHMENT] AS [AbteilungItLink]  with (nolock) ON [AbteilungItLink].[KEY] =  (
	select M_Att 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = '61938D8F-54A4-4539-A0E2-52AFAE2657A4'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'MITARBEITER_ATTACHMENT'
    AND [MASS_ATTACHMENTS_LINK].M_Ref = [MA_ATTACHMENT].[KEY]
)
LEFT OUTER JOIN [MA_TEXTATTACHMENT] AS [AbteilungDe]  with (nolock) ON [AbteilungDe].[KEY] = [AbteilungDeLink].[PA_TEXTATTACHMENT]
LEFT OUTER JOIN [MA_TEXTATTACHMENT] AS [AbteilungFr]  with (nolock) ON [AbteilungFr].[KEY] = [AbteilungFrLink].[PA_TEXTATTACHMENT]
LEFT OUTER JOIN [MA_TEXTATTACHMENT] AS [AbteilungEn]  with (nolock) ON [AbteilungEn].[KEY] = [AbteilungEnLink].[PA_TEXTATTACHMENT]
LEFT OUTER JOIN [MA_TEXTATTACHMENT] AS [AbteilungIt]  with (nolock) ON [AbteilungIt].[KEY] = [AbteilungItLink].[PA_TEXTATTACHMENT]
) AS [abteilung] ON [abteilung].[ABT_KEY] = [ma].[KEY]
LEFT OUTER JOIN (SELECT
	FIRMA.[KEY] AS [FIRN_KEY],
	OrtlFirmaDatevKassStelle.[KEY] AS ORTLFIRMADATEVKASSSTELLE_KEY,
	[ORT].[COMMENT] AS [Ort],
	[OrtlFirmaDatevKassStelle].[ORTSCHAFT] AS [Plz],
	[FIRMADATEVKASSSTELLE].[KEY] as FIRMADATEVKASSSTELLE_KEY
FROM [FIRMA]  with (nolock)
LEFT OUTER JOIN [FIRMA_ORTLFIRMADATEVKASSSTELLE] AS [OrtlFirmaDatevKassStelle]  with (nolock) on OrtlFirmaDatevKassStelle.KEY = (
	select M_Ref 
	from [MASS_ATTACHMENTS_LINK]  with (nolock)
	where [MASS_ATTACHMENTS_LINK].M_Att = 'C1E2B841-D681-45C2-8D03-57F23DE24D88'
    AND [MASS_ATTACHMENTS_LINK].M_Type = 'FIRMA_ORTLFIRMADATEVKASSSTELLE'
    AND [MASS_ATTACHMENTS_LINK].M_PARENT = [FIRMA].[KEY]
)
LEFT OUTER JOIN [FIRMA_ORT] AS [ORT]  with (nolock) ON [OrtlFirmaDatevKassStelle].[ORT] = [ORT].[KEY]	 
LEFT OUTER JOIN [FIRMA_DATEVKASSSTELLE] AS [FIRMADATEVKASSSTELLE]  with (nolock) ON [OrtlFirmaDatevKassStelle].[ARBEITSSTELLE] = [FIRMADATEVKASSSTELLE].[KEY]
) as [OrtlFirmaDatevKassStelle] ON [OrtlFirmaDatevKassStelle].[FIRN_KEY] = [MA].[FIRMAS_FIK]

ORDER BY 
    [ma].[Name] ASC,
    [ma].[Vorname] ASC,
	[loh].[lohn_code_von] asc,
	[mla].[Lohncode] asc,
	[mla].[BETRAG] ASC;

";
            // Uses the default session's connection as it is at call time, rather than anything
            // stored by the query objects.
            var connection = DevExpress.Xpo.Session.DefaultSession.Connection;
            {
                // The returned lookup is indexed by the SQL aliases and used as positions into
                // each row's value array. Renaming an alias in the SQL therefore requires the same
                // change in the lookups below.
                var columnNames = this.getColumns(connection, sql);
		        // Rows are collected only inside this callback. If Success is false or there is no
		        // result set, nothing is added and result stays empty; the callback does not throw
		        // for that case.
		        connection.ExecuteQuery(selectStatementResult => {
		            if (selectStatementResult.Success && selectStatementResult.ResultSet.Length > 0)
		            {
                        // Only the first result set is read, and each value is unboxed by a direct
                        // cast. KeyMitarbeiter is cast to a non-nullable int. Gebdatum,
                        // LohncodeHistoryKey, LohncodeVon and LohncodeBis use nullable casts,
                        // matching columns that can be absent through the LEFT JOIN on the history
                        // table.
                        var entries = from row in selectStatementResult.ResultSet[0].Rows
                                      let keyMitarbeiter = (int)((object[])row.Values)[columnNames["KeyMitarbeiter"]]
                                      let persNr = (string)((object[])row.Values)[columnNames["PersNr"]]
                                      let name = (string)((object[])row.Values)[columnNames["Name"]]
                                      let vorname = (string)((object[])row.Values)[columnNames["Vorname"]]
                                      let gebdatum = (DateTime?)((object[])row.Values)[columnNames["Gebdatum"]]
                                      let kuerzel = (string)((object[])row.Values)[columnNames["Kuerzel"]]
                                      let geschlecht = (string)((object[])row.Values)[columnNames["Geschlecht"]]
                                      let abteilungDE = (string)((object[])row.Values)[columnNames["AbteilungDE"]]
                                      let abteilungFR = (string)((object[])row.Values)[columnNames["AbteilungFR"]]
                                      let abteilungEN = (string)((object[])row.Values)[columnNames["AbteilungEN"]]
                                      let abteilungIT = (string)((object[])row.Values)[columnNames["AbteilungIT"]]
                                      let ort = (string)((object[])row.Values)[columnNames["Ort"]]
                                      let plz = (string)((object[])row.Values)[columnNames["Plz"]]
                                      let lohncodeDE = (string)((object[])row.Values)[columnNames["LohncodeDE"]]
                                      let lohncodeFR = (string)((object[])row.Values)[columnNames["LohncodeFR"]]
                                      let lohncodeEN = (string)((object[])row.Values)[columnNames["LohncodeEN"]]
                                      let lohncodeIT = (string)((object[])row.Values)[columnNames["LohncodeIT"]]
                                      let versicherungDE = (string)((object[])row.Values)[columnNames["VersicherungDE"]]
                                      let versicherungFR = (string)((object[])row.Values)[columnNames["VersicherungFR"]]
                                      let versicherungEN = (string)((object[])row.Values)[columnNames["VersicherungEN"]]
                                      let lohncodeVersDE = (string)((object[])row.Values)[columnNames["LohncodeVersDE"]]
                                      let lohncodeVersFR = (string)((object[])row.Values)[columnNames["LohncodeVersFR"]]
                                      let lohncodeVersEN = (string)((object[])row.Values)[columnNames["LohncodeVersEN"]]
                                      let lohncodeVersIT = (string)((object[])row.Values)[columnNames["LohncodeVersIT"]]
                                      let lohncodeHistoryKey = (int?)((object[])row.Values)[columnNames["LohncodeHistoryKey"]]
                                      let lohncodeVon = (DateTime?)((object[])row.Values)[columnNames["LohncodeVon"]]
                                      let lohncodeBis = (DateTime?)((object[])row.Values)[columnNames["LohncodeBis"]]
                                      select new MlaToPostBo {
                                          // The selected Lohncode and BETRAG columns are not
                                          // copied. They still take part in DISTINCT and the sort,
                                          // so two rows that differ only in those columns produce
                                          // two MlaToPostBo objects with equal fields.
                                          KeyMitarbeiter = keyMitarbeiter,
                                          PersNr = persNr,
                                          Name = name,
                                          Vorname = vorname,
                                          Gebdatum = gebdatum,
                                          Kuerzel = kuerzel,
                                          Geschlecht = geschlecht,
                                          AbteilungDE = abteilungDE,
                                          AbteilungFR = abteilungFR,
                                          AbteilungEN = abteilungEN,
                                          AbteilungIT = abteilungIT,
                                          Ort = ort,
                                          Plz = plz,
                                          LohncodeDE = lohncodeDE,
                                          LohncodeFR = lohncodeFR,
                                          LohncodeEN = lohncodeEN,
                                          LohncodeIT = lohncodeIT,
                                          VersicherungDE = versicherungDE,
                                          VersicherungFR = versicherungFR,
                                          VersicherungEN = versicherungEN,
                                          LohncodeVersDE = lohncodeVersDE,
                                          LohncodeVersFR = lohncodeVersFR,
                                          LohncodeVersEN = lohncodeVersEN,
                                          LohncodeVersIT = lohncodeVersIT,
                                          LohncodeHistoryKey = lohncodeHistoryKey,
                                          LohncodeVon = lohncodeVon,
                                          LohncodeBis = lohncodeBis,
                                      };
                        // AddRange enumerates the deferred LINQ query here, inside the callback.
                        // Any cast failure in the mapping surfaces at this point.
                        result.AddRange(entries);
		            }
		            // The callback returns true whether or not Success was set.
		            return true;
		        }, sql);
            }

            // The list keeps the row order of the result set, which follows the ORDER BY of the
            // SQL.
            return result;
        }

        /// <summary>
        /// Returns the stage query's list directly, with no filtering, mapping or copying in this
        /// method.
        /// </summary>
        public List<MlaStageBerechnungsmutationBo> GetEntriesForStageBerechnungsmutation()
        {
            return this.mlaStageBerechnungsmutationQuery.Execute();
        }
    }
}
