/*
 * Loads one flattened record per employee for a given set of employee keys, joining department,
 * location, wage code, the two benefit mutations, the provider and an aggregated list of wage-code
 * mutation texts in a single SQL query. The active benefit configuration decides which rows
 * qualify and which mutation codes go into the aggregated text, with filterInClause turning its
 * code into a SQL IN list. Results are read through XPO's ExecuteQueryWithMetadata, where the
 * first result set names the columns and the second holds the data. Each data row becomes a
 * GlobalMutationen whose employee reference is loaded from the same unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.businessObjects;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    /*
     * Takes care of the global mutations
     */
    [Singleton]
    public class GlobalMutationenDao
    {
        /// <summary>
        /// Builds and runs the query, then maps each row by column name rather than position. The
        /// keys are joined straight into the IN list, so an empty array yields "IN ()", which SQL
        /// Server rejects; callers need at least one key.
        /// </summary>
        public List<GlobalMutationen> getMutationsByMitarbeiterKeys(UnitOfWork uow, int[] keysMitarbeiter)
        {
            var result = new List<GlobalMutationen>();

            // With no active configuration, a new one with Code -1 is used, and -1 switches both
            // the mutation filter and the final WHERE branch to their unconfigured variants.
            BvgKonfiguration bvgConfig = BvgKonfiguration.getFirstActive((Session) uow) ?? new BvgKonfiguration(uow) { Code = -1};

            // Maps column alias to index, filled once from the header row built below; the
            // property mapping depends on the aliases in the query staying as written.
            Dictionary<string, int> columnNames = new Dictionary<string, int>();

            // The same BvgMutationen table is joined twice, once through the PK key and once
            // through the KF key. LOGA joins each employee to a comma-separated STRING_AGG of
            // mutation texts; isnull maps a NULL code to '' so the '' entry in the IN list matches
            // it. Testing norgbaggrund = 0 drops employees with no norg match as well, because a
            // NULL never equals 0. With Code -1 the query keeps only employees whose wage code is
            // BVG-relevant; with any other code it needs a PK or KF mutation linked to a wage-code
            // mutation.
            String query = $@"
                                SELECT 
                                    mit.ProKey KeyMitarbeiter,
                                    mit.ProPersNr PersNr,
                                    mit.ProName Name,
                                    mit.ProVorname Vorname,
                                    mit.ProGebdatum Gebdatum,
                                    mit.ProKuerzel Kuerzel,
                                    mit.ProGeschlecht Geschlecht,
                                    abt.AbtBezeichnungDE AbteilungDE,
                                    abt.AbtBezeichnungFR AbteilungFR,
                                    abt.AbtBezeichnungEN AbteilungEN,
                                    abt.AbtBezeichnungIT AbteilungIT,
                                    norg.NorgOrt Ort,
                                    norg.NorgPlz Plz,
                                    lohncode.LatBezeichnungDE LohncodeDE,
                                    lohncode.LatBezeichnungFR LohncodeFR,
                                    lohncode.LatBezeichnungIT LohncodeIT,
                                    lohncode.LatBezeichnungEN LohncodeEN,
                                    bvgPKMut.BvgPKMutBezeichnungDE BvgPKBezeichnungDE,
                                    bvgPKMut.BvgPKMutBezeichnungFR BvgPKBezeichnungFR,
                                    bvgPKMut.BvgPKMutBezeichnungEN BvgPKBezeichnungEN,
                                    bvgPKMut.BvgPKMutBezeichnungIT BvgPKBezeichnungIT,
                                    bvgPKMut.BvgPKMutCode BvgPKCode,
                                    bvgPKMut.BvgPKMutABzugsartDE BvgPKABzugsartDE,
                                    bvgPKMut.BvgPKMutABzugsartFR BvgPKABzugsartFR,
                                    bvgPKMut.BvgPKMutABzugsartEN BvgPKABzugsartEN,
                                    bvgPKMut.BvgPKMutABzugsartIT BvgPKABzugsartIT,
                                    bvgPKMut.BvgPKMutNewValue BvgPKMutNewValue,
                                    bvgPKMut.BvgPKMutBetragBat BvgPKMutBetragBat,
                                    bvgPKMut.BvgPKMutBetragAhv BvgPKMutBetragAhv,
                                    bvgPKMut.BvgPKMutDefaultDispo BvgPKMutDefaultDispo,
                                    bvgKFMut.KfMutBezeichnungDE KfMutBezeichnungDE,
                                    bvgKFMut.KfMutBezeichnungFR KfMutBezeichnungFR,
                                    bvgKFMut.KfMutBezeichnungEN KfMutBezeichnungEN,
                                    bvgKFMut.KfMutBezeichnungIT KfMutBezeichnungIT,
                                    bvgKFMut.KfMutBezeichnung KfMutBezeichnung,
                                    bvgKFMut.KfMutCode KfMutCode,
                                    bvgKFMut.KfMutAbzugsart KfMutAbzugsart,
                                    bvgKFMut.KfMutAbzugsartTxtDE KfMutAbzugsartTxtDE,
                                    bvgKFMut.KfMutAbzugsartTxtFR KfMutAbzugsartTxtFR,
                                    bvgKFMut.KfMutAbzugsartTxtEN KfMutAbzugsartTxtEN,
                                    bvgKFMut.KfMutAbzugsartTxtIT KfMutAbzugsartTxtIT,
                                    bvgKFMut.KfMutDefaultDispo KfMutDefaultDispo,
                                    bvg.BvgZuschuesseAnbieter BvgZuschuesseAnbieter,
                                    loga.Record LOME
                                FROM 
                                    Sm_Mitarbeiter mit
                                LEFT JOIN Sm_Abteilung  abt ON mit.mapAbtKey = abt.AbtKey
                                LEFT JOIN sm_norg norg ON norg.norgkey = mit.norgkey
                                LEFT JOIN Sm_Lohncode lohncode ON mit.mapLatKey = lohncode.LatKey
                                LEFT JOIN BvgMutationen bvgPKMut ON mit.MapBvgPKMutkey = bvgPKMut.BvgPKMutKey
                                LEFT JOIN BvgMutationen bvgKFMut ON mit.MapBvgKFMutkey = bvgKFMut.BvgPKMutKey
                                LEFT JOIN BvgAnbieter bvg ON mit.MapbvgAnbieterKey = bvg.BvgAnbieterKey
                                LEFT JOIN ( 
                                                        SELECT [LohncodeAggregation].keyObj,
                                                               STRING_AGG([LohncodeAggregation].LohncodeText, ', ') Record
                                                        FROM
                                                            (
                                                            SELECT lomn.lommamAsKey keyObj,
                                                                    lohc.LohncodeText
                                                            FROM
                                                                lohncodemutationen lomn
                                                            LEFT JOIN lohncodekonfiguration lohc ON lomn.LomnLohncodekey = lohc.lohncodekey
                                                            WHERE lomn.LommamPeriodeVon IS NOT NULL AND ('{bvgConfig.Code}' = '-1' OR isnull(lomn.lommamCode, '') IN ({filterInClause(bvgConfig.Code)}))
                                                        ) AS [LohncodeAggregation]
                                                        GROUP BY [LohncodeAggregation].keyObj
                                                      ) AS LOGA ON LOGA.keyObj = mit.MitarbeiterKey
                                WHERE 
                                    mit.MitarbeiterKey in ({String.Join(",", keysMitarbeiter)})  
                                AND (mapbvgAnbieterKey IS NOT NULL OR bvgKFMut.LohncodeMutationenKey IS NOT NULL OR bvgPKMut.LohncodeMutationenKey IS NOT NULL) 
                                AND norg.norgbaggrund = 0 
                                AND (('{bvgConfig.Code}' = '-1' AND lohncode.NOT_LohncodeBVGRelevant = 0) OR ('{bvgConfig.Code}' != '-1' AND (bvgPKMut.LohncodeMutationenKey IS NOT NULL OR bvgKFMut.LohncodeMutationenKey IS NOT NULL)))
                                ORDER BY mit.ProPersNr
";

            var data = ((Session)uow).ExecuteQueryWithMetadata(query);
            // Turns the first result set, one row per column with the name in Values[0], into a
            // single header row and places it before the data rows, so the loop sees the names
            // first.
            var rows = new[] { new SelectStatementResultRow(data.ResultSet[0].Rows.Select(r => r.Values[0]).ToArray()) }.Concat(data.ResultSet[1].Rows);

            foreach (var row in rows) {
                // Only the header row arrives while the dictionary is empty; it is recorded and
                // skipped, so every later row is treated as data.
                if (columnNames.Count == 0) {
                    for (int i = 0; i < row.Values.Length; i++) {
                        string ColumnName = (string)row.Values[i];
                        columnNames.Add(ColumnName, i);
                    }
                    continue;
                }

                // Text and date columns are cast directly, while the numeric columns use "as ...
                // ?? 0", so a null or a value of another type becomes 0 instead of throwing.
                GlobalMutationen mutation = new GlobalMutationen
                {
                    Mitarbeiter = (Mitarbeiter)uow.valByKey(Mitarbeiter.XPClassInfo, (int)row.Values[columnNames["KeyMitarbeiter"]]),
                    PersNr = (string)row.Values[columnNames["PersNr"]],
                    Name = (string)row.Values[columnNames["Name"]],
                    Vorname = (string)row.Values[columnNames["Vorname"]],
                    Geburtsdatum = (DateTime?)row.Values[columnNames["Gebdatum"]],
                    Kuerzel = (string)row.Values[columnNames["Kuerzel"]],
                    Geschlecht = (string)row.Values[columnNames["Geschlecht"]],
                    AbteilungDE = (string)row.Values[columnNames["AbteilungDE"]],
                    AbteilungFR = (string)row.Values[columnNames["AbteilungFR"]],
                    AbteilungEN = (string)row.Values[columnNames["AbteilungEN"]],
                    AbteilungIT = (string)row.Values[columnNames["AbteilungIT"]],
                    Ort = (string)row.Values[columnNames["Ort"]],
                    Plz = (string)row.Values[columnNames["Plz"]],
                    LohncodeDE = (string)row.Values[columnNames["LohncodeDE"]],
                    LohncodeFR = (string)row.Values[columnNames["LohncodeFR"]],
                    LohncodeEN = (string)row.Values[columnNames["LohncodeEN"]],
                    BvgPKMutBezeichnungDE = (string)row.Values[columnNames["BvgPKBezeichnungDE"]],
                    BvgPKMutBezeichnungFR = (string)row.Values[columnNames["BvgPKBezeichnungFR"]],
                    BvgPKMutBezeichnungEN = (string)row.Values[columnNames["BvgPKBezeichnungEN"]],
                    BvgPKMutBezeichnungIT = (string)row.Values[columnNames["BvgPKBezeichnungIT"]],
                    BvgPKMutCode = (string)row.Values[columnNames["BvgPKCode"]],
                    BvgPKMutABzugsartDE = (string)row.Values[columnNames["BvgPKABzugsartDE"]],
                    BvgPKMutABzugsartFR = (string)row.Values[columnNames["BvgPKABzugsartFR"]],
                    BvgPKMutABzugsartEN = (string)row.Values[columnNames["BvgPKABzugsartEN"]],
                    BvgPKMutABzugsartIT = (string)row.Values[columnNames["BvgPKABzugsartIT"]],
                    BvgPKMutNewValue = row.Values[columnNames["BvgPKMutNewValue"]] as decimal? ?? 0,
                    BvgPKMutBetragBat = row.Values[columnNames["BvgPKMutBetragBat"]] as decimal? ?? 0,
                    BvgPKMutBetragAhv = row.Values[columnNames["BvgPKMutBetragAhv"]] as decimal? ?? 0,
                    BvgPKMutDefaultDispo = row.Values[columnNames["BvgPKMutDefaultDispo"]] as int? ?? 0,
                    KfMutBezeichnungDE = (string)row.Values[columnNames["KfMutBezeichnungDE"]],
                    KfMutBezeichnungFR = (string)row.Values[columnNames["KfMutBezeichnungFR"]],
                    KfMutBezeichnungEN = (string)row.Values[columnNames["KfMutBezeichnungEN"]],
                    KfMutBezeichnungIT = (string)row.Values[columnNames["KfMutBezeichnungIT"]],
                    KfMutBezeichnung = (string)row.Values[columnNames["KfMutBezeichnung"]],
                    KfMutCode = (string)row.Values[columnNames["KfMutCode"]],
                    KfMutAbzugsart = (string)row.Values[columnNames["KfMutAbzugsart"]],
                    KfMutAbzugsartTxtDE = (string)row.Values[columnNames["KfMutAbzugsartTxtDE"]],
                    KfMutAbzugsartTxtFR = (string)row.Values[columnNames["KfMutAbzugsartTxtFR"]],
                    KfMutAbzugsartTxtEN = (string)row.Values[columnNames["KfMutAbzugsartTxtEN"]],
                    KfMutAbzugsartTxtIT = (string)row.Values[columnNames["KfMutAbzugsartTxtIT"]],
                    KfMutDefaultDispo = row.Values[columnNames["KfMutDefaultDispo"]] as int? ?? 0,
                    BvgZuschuesseAnbieter = row.Values[columnNames["BvgZuschuesseAnbieter"]] as decimal? ?? 0,
                    Record = (string)row.Values[columnNames["LOME"]],
                };
                result.Add(mutation);
            }

            // Sorts again by the PersNr of the loaded employee object, comparing ordinally and
            // ignoring case, so "a10" and "A10" rank equal and "A10" sorts before "A9", which may
            // differ from the database collation used by ORDER BY.
            result.Sort((a, b) => String.Compare(a.Mitarbeiter.PersNr, b.Mitarbeiter.PersNr, StringComparison.OrdinalIgnoreCase));
            return result;
        }
        
        /// <summary>
        /// Returns the value list placed inside IN (...) for the mutation-code filter. Code 0 gives
        /// '', '0', '-1'; code -1 gives '', '2', '3', '4', '5', '0', '7'; any other code, say 6,
        /// gives '', '0', '-1', 6, with the code itself left unquoted.
        /// </summary>
        private String filterInClause (int spezielleLamm)
        {
            if (spezielleLamm == 0)
            {
                // ist nullable (''), 0, -1
                return " '' , '0', '-1' ";
            }

            // With Code -1 the query's own check '-1' = '-1' is already true, so every mutation
            // with a PeriodeVon passes whatever this list holds.
            if (spezielleLamm == -1)
            {
                // ist nullable (''), 2, 3, 4, 5, 0, 7
                return " '', '2', '3', '4', '5', '0', '7' ";
            }

            // -1 ist nullable (''), 0 und spezielle Konfiguraion
            return $@" '', '0', '-1', {spezielleLamm} ";
        }

    }
}
