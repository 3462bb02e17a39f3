/*
 * Builds, for today's date, a list of the employees that have GlobalMut rows and wage sums since
 * January 1 of the previous year, together with their personal data, current wage-code period and
 * business-part names. One SQL statement with the dates written directly into its text does all
 * the filtering and joining, and the rows it returns are copied by column position into
 * MutationGlobalBiz objects. The method only reads: it opens its own unit of work on
 * DataLayerPerm, commits nothing and disposes it before returning. No other state is shared, and
 * it has no required call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using StructureMap;


namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {

        /// <summary>
        /// return all Mutation of all Mitarbeiter that have Values in GlobalMut
        /// </summary>
        public List<MutationGlobalBiz> ReadMutationenAll()
        {
            // This starting value is never returned. It is replaced inside the try block on
            // success, and the catch block returns its own new list on failure.
            var mutationenGlobalAll = new List<MutationGlobalBiz>();

            // Today's date in yyyyMMdd form is written into the text wherever it is needed. RANK
            // partitioned by employee, start date and language, ordered by descending DB key and
            // kept at rank 1, picks the newest non-undone version of each period that starts on or
            // before today. The German wage-code period is an inner join, so an employee without
            // one is left out. The French, English and Italian periods are left joins that must
            // share its LohncodeHistoryKey. Only employees with Lohnsummen rows count: when the
            // current year is N, the lower bound is January 1 of N-1 and the upper bound is today.
            string strSql = $@"SELECT DISTINCT g.MitarbeiterKey,m.PersNr,m.Name,m.Vorname,m.Gebdatum,m.Kuerzel MKuerzel,m.Geschlecht MGeschlecht,
m2.Kuerzel LKuerzel,lcv.Lohncode LohncodeVersDE,lcv2.Lohncode LohncodeVersFR,lcv3.Lohncode LohncodeVersEN,lcv4.Lohncode LohncodeVersIT,
lcv.LohncodeHistoryKey,lcv.Datum_von LohncodeVon,lcv.Datum_bis LohncodeBis, bt.Bezeichnung BetriebsteilDE,bt2.Bezeichnung BetriebsteilFR,
bt3.Bezeichnung BetriebsteilEN,bt4.Bezeichnung BetriebsteilIT, bv.Versicherung VersCode, bv.VersicherungIT
FROM GlobalMut as g
INNER JOIN Mitarbeiter as m ON g.MitarbeiterKey = m.KeyMitarbeiter
INNER JOIN Lohncode2 as m2 ON g.LohncodeID=m2.KeyLohncode
INNER JOIN
    (
        SELECT iv1.MitarbeiterKey, iv1.Lohncode, iv1.LohncodeHistoryKey, iv1.Datum_von, iv1.Datum_bis, iv1.Sprache, ''as undo
        FROM
            (SELECT lh.MitarbeiterKey,l3.Lohncode, lh.LohncodeHistoryKey, lh.Datum_von, lh.Datum_bis, lh.Sprache, lh.undo,
            RANK () OVER(PARTITION BY lh.MitarbeiterKey, lh.Datum_von, lh.Sprache  ORDER BY lh.LohncodeHistoryDBKey desc)as Versionsrang
            FROM LohncodeHistory as lh
            INNER JOIN Lohncode2 as l3 ON lh.Lohncode=l3.KeyLohncode
            WHERE (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and lh.undo = 0) or
            (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
            ) as iv1  WHERE iv1.Versionsrang = 1
    ) as lcv ON lcv.MitarbeiterKey = m.KeyMitarbeiter AND lcv.Sprache = ({(int)eLanguage.eDeutsch})
LEFT JOIN
    (
        SELECT iv2.MitarbeiterKey, iv2.Lohncode, iv2.LohncodeHistoryKey, iv2.Datum_von, iv2.Datum_bis, iv2.Sprache,''as undo
        FROM
            (SELECT lh.MitarbeiterKey,l3.Lohncode, lh.LohncodeHistoryKey, lh.Datum_von, lh.Datum_bis, lh.Sprache,
            RANK () OVER(PARTITION BY lh.MitarbeiterKey, lh.Datum_von, lh.Sprache  ORDER BY lh.LohncodeHistoryDBKey desc)as Versionsrang
            FROM LohncodeHistory as lh
            INNER JOIN Lohncode2 as l3 ON lh.Lohncode=l3.KeyLohncode
             WHERE (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and lh.undo = 0) or
            (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
            ) as iv2  WHERE iv2.Versionsrang = 1
    ) as lcv2 ON lcv2.MitarbeiterKey = m.KeyMitarbeiter AND lcv2.LohncodeHistoryKey=lcv.LohncodeHistoryKey AND lcv2.Sprache = ({(int)eLanguage.eFranzosisch})
LEFT JOIN
    (
        SELECT iv3.MitarbeiterKey, iv3.Lohncode, iv3.LohncodeHistoryKey, iv3.Datum_von, iv3.Datum_bis, iv3.Sprache,''as undo
        FROM
            (SELECT lh.MitarbeiterKey,l3.Lohncode, lh.LohncodeHistoryKey, lh.Datum_von, lh.Datum_bis, lh.Sprache,
            RANK () OVER(PARTITION BY lh.MitarbeiterKey, lh.Datum_von, lh.Sprache  ORDER BY lh.LohncodeHistoryDBKey desc)as Versionsrang
            FROM LohncodeHistory as lh
            INNER JOIN Lohncode2 as l3 ON lh.Lohncode=l3.KeyLohncode
             WHERE (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and lh.undo = 0) or
            (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
            ) as iv3  WHERE iv3.Versionsrang = 1
    ) as lcv3 ON lcv3.MitarbeiterKey = m.KeyMitarbeiter AND lcv3.LohncodeHistoryKey=lcv.LohncodeHistoryKey AND lcv3.Sprache = ({(int)eLanguage.eEnglisch})
LEFT JOIN
    (
        SELECT iv4.MitarbeiterKey, iv4.Lohncode, iv4.LohncodeHistoryKey, iv4.Datum_von, iv4.Datum_bis, iv4.Sprache,''as undo
        FROM
            (SELECT lh.MitarbeiterKey,l3.Lohncode, lh.LohncodeHistoryKey, lh.Datum_von, lh.Datum_bis, lh.Sprache,
            RANK () OVER(PARTITION BY lh.MitarbeiterKey, lh.Datum_von, lh.Sprache  ORDER BY lh.LohncodeHistoryDBKey desc)as Versionsrang
            FROM LohncodeHistory as lh
            INNER JOIN Lohncode2 as l3 ON lh.Lohncode=l3.KeyLohncode
             WHERE (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and lh.undo = 0) or
            (Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
            ) as iv4  WHERE iv4.Versionsrang = 1
    ) as lcv4 ON lcv4.MitarbeiterKey = m.KeyMitarbeiter AND lcv4.LohncodeHistoryKey=lcv.LohncodeHistoryKey AND lcv4.Sprache = ({(int)eLanguage.eItalienisch})
LEFT JOIN Betriebsteil as bt ON bt.KeyBetriebsteil in
    (
        SELECT  IV1.BetriebsteilKey
        FROM
             (SELECT b2.KeyBetriebsteil as BetriebsteilKey, bh.MitarbeiterKey, b2.Bezeichnung, bh.Datum_von, bh.Datum_bis, bh.Sprache,
                RANK () OVER(PARTITION BY bh.MitarbeiterKey, bh.Datum_von, bh.Sprache  ORDER BY bh.BetriebsteilHistoryDBKey desc)as Versionsrang
                FROM BetriebsteilHistory as bh
                INNER JOIN Betriebsteil as b2 ON bh.betriebsteil=b2.KeyBetriebsteil
                WHERE (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and bh.undo = 0) or
                (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
            )as	IV1
        WHERE Versionsrang =1  AND IV1.MitarbeiterKey = m.KeyMitarbeiter AND IV1.Sprache = ({(int)eLanguage.eDeutsch})
    )
LEFT JOIN Betriebsteil as bt2 ON bt2.KeyBetriebsteil in
    (
        SELECT  IV1.BetriebsteilKey
        FROM
        (SELECT b2.KeyBetriebsteil as BetriebsteilKey, bh.BetriebsteilHistoryDBKey,bh.MitarbeiterKey, b2.Bezeichnung, bh.Datum_von, bh.Datum_bis, bh.Sprache,
            RANK () OVER(PARTITION BY bh.MitarbeiterKey, bh.Datum_von, bh.Sprache  ORDER BY bh.BetriebsteilHistoryDBKey desc)as Versionsrang
            FROM BetriebsteilHistory as bh
            INNER JOIN Betriebsteil as b2 ON bh.betriebsteil=b2.KeyBetriebsteil
             WHERE (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and bh.undo = 0) or
            (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
        )as	IV1
        WHERE Versionsrang =1  AND IV1.MitarbeiterKey = m.KeyMitarbeiter AND IV1.Sprache = ({(int)eLanguage.eFranzosisch})
    )
LEFT JOIN Betriebsteil as bt3 ON bt3.KeyBetriebsteil in
    (
        SELECT  IV1.BetriebsteilKey
        FROM
        (SELECT b2.KeyBetriebsteil as BetriebsteilKey, bh.BetriebsteilHistoryDBKey,bh.MitarbeiterKey, b2.Bezeichnung, bh.Datum_von, bh.Datum_bis, bh.Sprache,
            RANK () OVER(PARTITION BY bh.MitarbeiterKey, bh.Datum_von, bh.Sprache  ORDER BY bh.BetriebsteilHistoryDBKey desc)as Versionsrang
            FROM BetriebsteilHistory as bh
            INNER JOIN Betriebsteil as b2 ON bh.betriebsteil=b2.KeyBetriebsteil
             WHERE (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and bh.undo = 0) or
            (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
        )as	IV1
        WHERE Versionsrang =1  AND IV1.MitarbeiterKey = m.KeyMitarbeiter AND IV1.Sprache = ({(int)eLanguage.eEnglisch})
    )
LEFT JOIN Betriebsteil as bt4 ON bt4.KeyBetriebsteil in
    (
        SELECT  IV1.BetriebsteilKey
        FROM
        (SELECT b2.KeyBetriebsteil as BetriebsteilKey, bh.BetriebsteilHistoryDBKey,bh.MitarbeiterKey, b2.Bezeichnung, bh.Datum_von, bh.Datum_bis, bh.Sprache,
            RANK () OVER(PARTITION BY bh.MitarbeiterKey, bh.Datum_von, bh.Sprache  ORDER BY bh.BetriebsteilHistoryDBKey desc)as Versionsrang
            FROM BetriebsteilHistory as bh
            INNER JOIN Betriebsteil as b2 ON bh.betriebsteil=b2.KeyBetriebsteil
             WHERE (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  ='{DateTime.Now.ToString("yyyyMMdd")}' and bh.undo = 0) or
            (bh.Datum_von <= '{DateTime.Now.ToString("yyyyMMdd")}' and  {Literals.DateColumnNull15927(true)}  >'{DateTime.Now.ToString("yyyyMMdd")}' and undo = 0)
        )as	IV1
        WHERE Versionsrang =1  AND IV1.MitarbeiterKey = m.KeyMitarbeiter AND IV1.Sprache = ({(int)eLanguage.eItalienisch})
    )
LEFT JOIN Versicherung as bv ON IIF(m.versicherung IS NULL,2,m.Versicherung)=bv.KeyVersicherung
WHERE g.mitarbeiterkey in (SELECT DISTINCT MitarbeiterKey FROM Lohnsummen WHERE datum>='{DateTime.Now.Year-1}0101' AND datum<='{DateTime.Now.ToString("yyyyMMdd")}')";

            // DataLayerPerm is supplied by the partial class. The unit of work is used only for
            // this read and nothing is committed.
            UnitOfWork uow = new UnitOfWork(DataLayerPerm);

            // The SQL text and the unit of work are created before this block. An exception while
            // building the string or constructing the UnitOfWork therefore still reaches the
            // caller and is not turned into an empty list. ToList runs inside the block, so every
            // row is read and cast here and not later by the caller.
            try
            {
                // Only the first result set is used, because the statement produces exactly one.
                var rows = uow.ExecuteQuery(strSql).ResultSet[0].Rows;

                // The indices must match the column order of the SELECT list above. The first
                // column is selected as g.MitarbeiterKey but is looked up here as
                // "KeyMitarbeiter", which only works because the lookup is by position and not by
                // name. Adding or moving a column in the SQL without updating these numbers makes
                // the casts below read the wrong values.
                var columnNames = new Dictionary<string, int>
                {
                    { "KeyMitarbeiter", 0 },
                    { "PersNr", 1 },
                    { "Name", 2 },
                    { "Vorname", 3 },
                    { "Gebdatum", 4 },
                    { "MKuerzel", 5 },
                    { "MGeschlecht", 6 },
                    { "LKuerzel", 7 },
                    { "LohncodeVersDE", 8 },
                    { "LohncodeVersFR", 9 },
                    { "LohncodeVersEN", 10 },
                    { "LohncodeVersIT", 11 },
                    { "LohncodeHistoryKey", 12 },
                    { "LohncodeVon", 13 },
                    { "LohncodeBis", 14 },
                    { "BetriebsteilDE", 15 },
                    { "BetriebsteilFR", 16 },
                    { "BetriebsteilEN", 17 },
                    { "BetriebsteilIT", 18 },
                    { "VersCode", 19 },
                    { "VersicherungIT", 20 },
                };

                // Each step wraps the previous object as "a", so a field added at depth n is read
                // back below with n levels of ".a". Inserting, removing or reordering a step
                // shifts the depth of every field before it in the final projection. For example,
                // VersicherungIT is added as the ninth step and is therefore read through thirteen
                // levels from the last step.
                mutationenGlobalAll = rows.Select(row =>
                new
                {
                    row,
                    KeyMitarbeiter = (int)row.Values[columnNames["KeyMitarbeiter"]],
                })
                .Select(a => new
                {
                    a,
                    PersNr = (string)a.row.Values[columnNames["PersNr"]],
                })
                .Select(a => new
                {
                    a,
                    Name = (string)a.a.row.Values[columnNames["Name"]],
                })
                .Select(a => new
                {
                    a,
                    Vorname = (string)a.a.a.row.Values[columnNames["Vorname"]],
                })
                .Select(a => new
                {
                    a,
                    Gebdatum = (DateTime?)a.a.a.a.row.Values[columnNames["Gebdatum"]],
                })
                .Select(a => new
                {
                    a,
                    Kuerzel = (string)a.a.a.a.a.row.Values[columnNames["MKuerzel"]],
                })
                .Select(a => new
                {
                    a,
                    Geschlecht = (string)a.a.a.a.a.a.row.Values[columnNames["MGeschlecht"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeDE = (string)a.a.a.a.a.a.a.row.Values[columnNames["LKuerzel"]],
                })
                .Select(a => new
                {
                    a,
                    VersicherungIT = (string)a.a.a.a.a.a.a.a.row.Values[columnNames["VersicherungIT"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeVersDE = (string)a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeVersDE"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeVersFR = (string)a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeVersFR"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeVersEN = (string)a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeVersEN"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeVersIT = (string)a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeVersIT"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeHistoryKey = (int?)a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeHistoryKey"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeVon = (DateTime?)a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeVon"]],
                })
                .Select(a => new
                {
                    a,
                    LohncodeBis = (DateTime?)a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["LohncodeBis"]],
                })
                .Select(a => new
                {
                    a,
                    BetriebsteilDE = (string)a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["BetriebsteilDE"]],
                })
                .Select(a => new
                {
                    a,
                    BetriebsteilFR = (string)a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["BetriebsteilFR"]],
                })
                .Select(a => new
                {
                    a,
                    BetriebsteilEN = (string)a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["BetriebsteilEN"]],
                })
                .Select(a => new
                {
                    a,
                    BetriebsteilIT = (string)a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["BetriebsteilIT"]],
                })
                .Select(a => new
                {
                    a,
                    VersCode = (string)a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.row.Values[columnNames["VersCode"]],
                })
                .Select(a => new MutationGlobalBiz
                {
                    KeyMitarbeiter = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.KeyMitarbeiter,
                    PersNr = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.PersNr,
                    Name = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.Name,
                    Vorname = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.Vorname,
                    Gebdatum = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.Gebdatum,
                    Kuerzel = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.Kuerzel,
                    Geschlecht = a.a.a.a.a.a.a.a.a.a.a.a.a.a.a.Geschlecht,
                    LohncodeDE = a.a.a.a.a.a.a.a.a.a.a.a.a.a.LohncodeDE,
                    LohncodeVersDE = a.a.a.a.a.a.a.a.a.a.a.a.LohncodeVersDE,
                    LohncodeVersFR = a.a.a.a.a.a.a.a.a.a.a.LohncodeVersFR,
                    LohncodeVersEN = a.a.a.a.a.a.a.a.a.a.LohncodeVersEN,
                    LohncodeVersIT = a.a.a.a.a.a.a.a.a.LohncodeVersIT,
                    LohncodeHistoryKey = a.a.a.a.a.a.a.a.LohncodeHistoryKey,
                    LohncodeVon = a.a.a.a.a.a.a.LohncodeVon,
                    LohncodeBis = a.a.a.a.a.a.LohncodeBis,
                    BetriebsteilDE = a.a.a.a.a.BetriebsteilDE,
                    BetriebsteilFR = a.a.a.a.BetriebsteilFR,
                    BetriebsteilEN = a.a.a.BetriebsteilEN,
                    BetriebsteilIT = a.a.BetriebsteilIT,
                    VersCode = a.VersCode,
                    VersicherungIT = a.a.a.a.a.a.a.a.a.a.a.a.a.VersicherungIT
                }).ToList();
            }

            catch (Exception)
            {
                // Any failure, including a SQL error or a cast failure on an unexpected column
                // type, yields an empty list. Callers cannot tell an error apart from the case
                // where no employee matched.
                return new List<MutationGlobalBiz>();
            }
            finally
            {
                // This finally block also runs when the catch block returns its empty list. The
                // unit of work is therefore disposed on every path that entered the try block.
                uow.Dispose();
            }

            // When the query succeeds but returns no rows, this is the empty list built by ToList,
            // never null.
            return mutationenGlobalAll;
        }
    }
}
