/*
 * Lists the employees of firm 1 who are not templates, hold an active position and are employed in
 * the payroll month of the active run, each with one pension deduction type's insurance, plan row
 * and deduction texts. GetBvgMitarbeiter picks the deduction type, GetMitarbeiter_BVG_Query builds
 * the SQL text for it, and the string overload runs that SQL and maps each row by column name into
 * a MitarbeiterMitLc. The query builder keeps no state and is called again for each request, so
 * the SQL always reflects the enum value passed in. Every date filter compares against
 * abrechnungsdatum read from sal_firmaLohnlaeufe subqueries, not against the clock.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Commons;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.Dao {
    public partial class GlobalMutationenDao {
        /// <summary>
        /// Builds the SQL that lists employees active in the current payroll month, together with
        /// the pension plan assigned for the given deduction type. The deduction type is inserted
        /// as its integer value, so only digits from the enum cast reach the SQL text.
        /// </summary>
        private string GetMitarbeiter_BVG_Query(LohncodePerson lcp) {
            // The payroll date used throughout is the abrechnungsdatum of the active run. The
            // wage-code history join takes runs with aktiv = 1 and lohnlauftyp = 0, and the entry
            // and exit filters take the active run of the employee's firm. A wage-code history row
            // counts when Von is on or before that date and Bis is empty or on or after it.
            return "SELECT " +
               "   key_mitarbeiter AS KeyMitarbeiter, " +
               "   sal_mitarbeiter.persnr AS PersNr, " +
               "   sal_mitarbeiter.NAME as Name, " +
               "   sal_mitarbeiter.vorname as Vorname, " +
               "   sal_mitarbeiter.gebdatum as Gebdatum, " +
               "   sal_mitarbeiter.kuerzel as Kuerzel, " +
               "   sal_anreden.geschlecht as Geschlecht, " +
               "   sal_abteilungen.bezeichnung0 AS AbteilungDE, " +
               "   sal_abteilungen.bezeichnung1 AS AbteilungFR, " +
               "   sal_abteilungen.bezeichnung2 AS AbteilungEN, " +
               "   sal_abteilungen.bezeichnung3 AS AbteilungIT, " +
               "   sal_ortschaften.ort as Ort, " +
               "   sal_ortschaften.plz as Plz, " +
               "   sal_lohncodes.bezeichnung0 AS LohncodeDE, " +
               "   sal_lohncodes.bezeichnung1 AS LohncodeFR, " +
               "   sal_lohncodes.bezeichnung2 AS LohncodeEN, " +
               "   sal_lohncodes.bezeichnung3 AS LohncodeIT, " +
               "   sal_lohncodeHist.key_lohncodeHist AS LohncodeHistoryKey, " +
               "   sal_lohncodeHist.Von as LohncodeVon, " +
               "   sal_lohncodeHist.Bis as LohncodeBis, " +
               
               "   sal_versicherungen.Bezeichnung0 as VersicherungDE," +
               "  sal_versicherungen.Bezeichnung1 as VersicherungFR," +
               "  sal_versicherungen.Bezeichnung2 as VersicherungEN," +
               "  sal_versicherungen.Bezeichnung3 as VersicherungIT," +
               
               "  sal_dynahv.Bezeichnung0 as BvgPKBezeichnungDE," +
               "  sal_dynahv.Bezeichnung1 as BvgPKBezeichnungFR," +
               "  sal_dynahv.Bezeichnung2 as BvgPKBezeichnungEN," +
               "  sal_dynahv.Bezeichnung3 as BvgPKBezeichnungIT," +
               "  sal_dynahv.Code as BvgPKCode," +

               "  lohncodesVers.bezeichnung0 as BvgPKABzugsartDE," +
               "  lohncodesVers.bezeichnung1 as BvgPKABzugsartFR," +
               "  lohncodesVers.bezeichnung2 as BvgPKABzugsartEN," +
               "  lohncodesVers.bezeichnung3 as BvgPKABzugsartIT" +

               "   " +

               "FROM " +
               "   sal_mitarbeiter " +
               "   INNER JOIN sal_anreden ON sal_anreden.key_anrede = sal_mitarbeiter.fk_anrede " +
               "   LEFT JOIN sal_xxmitarbeiterstelle ON sal_mitarbeiter.key_mitarbeiter = sal_xxmitarbeiterstelle.fk_mitarbeiter " +
               "   LEFT JOIN sal_abteilungen ON sal_abteilungen.key_abteilung = sal_xxmitarbeiterstelle.fk_abteilung " +
               "   LEFT JOIN sal_burstelle ON sal_burstelle.fk_stelle_key = sal_xxmitarbeiterstelle.key_mastelle " +
               "   LEFT JOIN sal_bur ON sal_bur.bur_id = sal_burstelle.fk_bur " +
               "   LEFT JOIN sal_ortschaften ON sal_ortschaften.key_plzortnr = sal_bur.plzort_id " +
               "   LEFT JOIN sal_lohncodes ON sal_xxmitarbeiterstelle.fk_lohnstatus = sal_lohncodes.lohncodenr " +
               "   AND sal_lohncodes.fk_lohncode = 7001 " +
               "   LEFT JOIN sal_lohncodeHist ON sal_lohncodeHist.fk_mitarbeiter = key_mitarbeiter " +
               "   AND sal_lohncodeHist.Von <= ( " +
               "   SELECT " +
               "      abrechnungsdatum " +
               "    FROM " +
               "      sal_firmaLohnlaeufe " +
               "    where " +
               "      aktiv = 1 " +
               "      and lohnlauftyp = 0 " +
               "  ) " +
               "  AND (" +
               "    Bis is null " +
               "    or Bis >= ( " +
               "      SELECT " +
               "        abrechnungsdatum " +
               "      FROM " +
               "        sal_firmaLohnlaeufe " +
               "      where " +
               "        aktiv = 1 and lohnlauftyp = 0 " +
               "    ) " +
               "  ) " +
               " " +
               "   LEFT JOIN sal_LohncodeMAHistMapping ON sal_LohncodeMAHistMapping.fk_lchist = sal_lohncodeHist.key_lohncodeHist " +

               string.Format("  AND sal_LohncodeMAHistMapping.VersCtrl = {0}", (int)lcp) +

               "  LEFT JOIN sal_versicherungen ON sal_LohncodeMAHistMapping.fk_versich = sal_versicherungen.key_versicherung " +
               "  LEFT JOIN sal_firmaversicherungen on sal_firmaversicherungen.fk_versicherung = sal_LohncodeMAHistMapping.fk_firmaVersichfk_versicherung " +
               "  and sal_firmaversicherungen.codenummer = sal_LohncodeMAHistMapping.fk_firmaVersichcodenummer " +
               "  " +
               "  LEFT JOIN sal_versicherungenHist as vhist ON vhist.key_versicherungshist = " +
               "  (" +
               "   select TOP 1 key_versicherungshist from sal_versicherungenHist " +
               "        where sal_versicherungenHist.fk_versicherung = sal_LohncodeMAHistMapping.fk_versich" +
               "        and sal_versicherungenHist.Von <=(SELECT abrechnungsdatum FROM sal_firmaLohnlaeufe where aktiv = 1 and lohnlauftyp = 0)" +
               "        order by sal_versicherungenHist.Von DESC" +
               "  )" +
               
               "  LEFT JOIN sal_dynahv ON sal_dynahv.Key_dynahv = " +
               "  (" +
               "   select Key_dynahv from sal_dynahv " +
               "        where sal_dynahv.fk_versichhist = vhist.key_versicherungshist" +
               "        and sal_dynahv.Zeile = sal_LohncodeMAHistMapping.fk_firmaVersichcodenummer + 1" +
               "        and RTRIM(sal_dynahv.Code) = RTRIM(sal_LohncodeMAHistMapping.VersCode))" +
               
               "  LEFT JOIN sal_lohncodes as lohncodesVers" +
               "            on lohncodesVers.fk_lohncode = sal_LohncodeMAHistMapping.VersTyp" +
               "            and lohncodesVers.lohncodenr = sal_LohncodeMAHistMapping.fk_lohncodeslohncodenr" +

               " WHERE " +
               "   sal_mitarbeiter.fk_firma = 1 " +
               "   AND sal_mitarbeiter.template = 0 " +
               "   AND (" +
               "    sal_burstelle.burstell_id IS NULL " +
               "    OR sal_burstelle.burstell_id = (" +
               "      SELECT " +
               "        TOP 1 burstell_id " +
               "      FROM " +
               "        sal_burstelle " +
               "      WHERE " +
               "        fk_stelle_key = sal_xxmitarbeiterstelle.key_mastelle " +
               "      ORDER BY " +
               "        sal_burstelle.von DESC" +
               "    )  " +
               "  )" +
               "   AND (" +
               "    Year(" +
               "      sal_xxmitarbeiterstelle.stelle_eintritt" +
               "    ) < Year(" +
               "      (" +
               "        SELECT " +
               "          sal_firmalohnlaeufe.abrechnungsdatum " +
               "        FROM " +
               "          sal_firmalohnlaeufe " +
               "          LEFT JOIN sal_firmalohnlaufjahr ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr " +
               "        WHERE " +
               "          sal_firmalohnlaeufe.aktiv = 1 " +
               "          AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma" +
               "      )" +
               "    ) " +
               "    OR (" +
               "      Month(" +
               "        sal_xxmitarbeiterstelle.stelle_eintritt" +
               "      ) <= Month(" +
               "        (" +
               "          SELECT " +
               "            sal_firmalohnlaeufe.abrechnungsdatum " +
               "          FROM " +
               "            sal_firmalohnlaeufe " +
               "            LEFT JOIN sal_firmalohnlaufjahr ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr " +
               "          WHERE " +
               "            sal_firmalohnlaeufe.aktiv = 1 " +
               "            AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma" +
               "        )" +
               "      )" +
               "       AND Year(" +
               "        sal_xxmitarbeiterstelle.stelle_eintritt" +
               "      ) = Year(" +
               "        (" +
               "          SELECT " +
               "            sal_firmalohnlaeufe.abrechnungsdatum " +
               "          FROM " +
               "            sal_firmalohnlaeufe " +
               "            LEFT JOIN sal_firmalohnlaufjahr ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr " +
               "          WHERE " +
               "            sal_firmalohnlaeufe.aktiv = 1 " +
               "            AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma" +
               "        )" +
               "      )" +
               "    )" +
               "  ) " +
               "   AND (" +
               "    (" +
               "      sal_xxmitarbeiterstelle.stelle_austritt IS NULL " +
               "      OR sal_xxmitarbeiterstelle.austrittaufheben = 1 " +
               "    ) " +
               "    OR Year(" +
               "      sal_xxmitarbeiterstelle.stelle_austritt" +
               "    ) > Year(" +
               "      (" +
               "        SELECT " +
               "          sal_firmalohnlaeufe.abrechnungsdatum " +
               "        FROM " +
               "          sal_firmalohnlaeufe " +
               "          LEFT JOIN sal_firmalohnlaufjahr ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr " +
               "        WHERE " +
               "          sal_firmalohnlaeufe.aktiv = 1 " +
               "          AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma" +
               "      )" +
               "    ) " +
               "    OR (" +
               "      Month(" +
               "        sal_xxmitarbeiterstelle.stelle_austritt" +
               "      ) >= Month(" +
               "        (" +
               "          SELECT " +
               "            sal_firmalohnlaeufe.abrechnungsdatum " +
               "          FROM " +
               "            sal_firmalohnlaeufe " +
               "            LEFT JOIN sal_firmalohnlaufjahr ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr " +
               "          WHERE " +
               "            sal_firmalohnlaeufe.aktiv = 1 " +
               "            AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma" +
               "        )" +
               "      )" +
               "       AND Year(" +
               "        sal_xxmitarbeiterstelle.stelle_austritt" +
               "      ) = Year(" +
               "        (" +
               "          SELECT " +
               "            sal_firmalohnlaeufe.abrechnungsdatum " +
               "          FROM " +
               "            sal_firmalohnlaeufe " +
               "            LEFT JOIN sal_firmalohnlaufjahr ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr " +
               "          WHERE " +
               "            sal_firmalohnlaeufe.aktiv = 1 " +
               "            AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma" +
               "        )" +
               "      )" +
               "    )" +
               "  ) " +
               "   AND (" +
               "    sal_xxmitarbeiterstelle.stelle_aktiv = 1" +
               "  )";
        }

        /// <summary>
        /// Only the two pension deduction types build and run a query. Every other LohncodePerson
        /// value returns a new empty list without touching the database, so callers always get a
        /// list and never null from this method.
        /// </summary>
        public List<MitarbeiterMitLc> GetBvgMitarbeiter(LohncodePerson lc) {
            // Only the enum value picks the branch. Either pension branch can still return an
            // empty list, because the string overload returns one when the second result set has
            // no rows or when every row has "0" in its first column.
            switch (lc) {
                // The VersCtrl filter sits in the ON clause of a LEFT JOIN, not in the WHERE
                // clause. An employee with no mapping row for this deduction type therefore still
                // appears, with null insurance, plan and deduction columns. The type is added as
                // its integer value. For example, a member with value 5 adds "AND
                // sal_LohncodeMAHistMapping.VersCtrl = 5" to the join.
                case LohncodePerson.LcVorsorge1:
                    // The enum value passed into the query builder is the same one matched by the
                    // case, so each branch reads only mapping rows for its own deduction type.
                    return GetBvgMitarbeiter(GetMitarbeiter_BVG_Query(LohncodePerson.LcVorsorge1));
                // The two branches differ only in that integer, so both return the same set of
                // employees and differ only in which mapping rows fill the pension columns. The
                // month filter works like this. If the payroll month of the active run is month 3,
                // an employee who entered in month 3 of that year is included, but one who entered
                // in month 4 is not. Anyone who entered in an earlier year is included. Someone
                // who left in month 3 of that year is included, but not someone who left in month
                // 2, unless austrittaufheben is 1.
                case LohncodePerson.LcVorsorge2:
                    // The mapping into MitarbeiterMitLc goes by column alias, so the aliases in
                    // the SELECT list must keep matching the property names. An employee can come
                    // back in several rows. There is one row for each combination of position,
                    // wage-code history row valid on the payroll date, and mapping row of this
                    // type. The row-per-position case also depends on the sal_burstelle rule,
                    // which keeps only the latest entry by von for each position.
                    return GetBvgMitarbeiter(GetMitarbeiter_BVG_Query(LohncodePerson.LcVorsorge2));
                // Any new LohncodePerson member lands here and yields an empty result until a case
                // is added for it.
                default:
                    // This also catches any integer cast to LohncodePerson that matches none of
                    // the named members. Each call returns a new list, so a caller that adds to it
                    // affects no other caller.
                    return new List<MitarbeiterMitLc>();
            }
        }
    }
}
