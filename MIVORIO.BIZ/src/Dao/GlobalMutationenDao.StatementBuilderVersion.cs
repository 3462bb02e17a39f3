/*
 * Builds one SQL select over the employee table for a payroll month, runs it, and turns each
 * result row into a MitarbeiterMitLc whose fields are read by column position. The month text is
 * cut to its digits and spliced into the join and filter conditions, while the mode decides which
 * history joins, filters and column list the statement gets. In VERSICHERUNG mode, a non-empty
 * deduction-type list and a non-empty insurance list each add a derived-table subquery that is
 * left-joined on the employee key and appends columns after the main ones. The rows are read
 * inside a unit of work and mapped afterwards by a mode-specific block, so each Expand column
 * order and the indexes of its mapping block must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using BRARODOR.BIZ.Dao;
using OBSATO.Payroll.Domain;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Lists employees for one payroll month together with wage-code history, insurance,
        /// department, plant section, and, depending on the mode, deduction types and pension-fund
        /// data. filters must contain "monat", and may contain "keyBetriebsteile". The lists only
        /// matter in VERSICHERUNG mode, where a non-empty list adds the matching subquery. rowLimit
        /// caps the main query.
        /// </summary>
        public List<MitarbeiterMitLc> selectMitarbeiter(Hashtable filters, GlobalMutationenMitGlobalmutSettings.MODE mode, List<AbstractAbzugsartMlc> abzugsartMlcs, List<AbstractVersicherungMlc> versicherungMlcs, int rowLimit)
        {
            // Declared outside the unit-of-work block so that the materialised result outlives the
            // disposal of the unit of work and can be mapped after it. Every mapping block reads
            // only the first result set, sts[0].
            SelectedStatementCollection sts;

            // Only VERSICHERUNG sets this flag. The qst and abt joins below exist only under it,
            // so any condition or column that names those aliases must stay inside a vers branch.
            var vers = mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG;

            // Keeps only the digits of the month filter, so "YYYY-MM" or "YYYY.MM" becomes
            // "YYYYMM". Every SQL fragment below splices this text in directly and reads it as
            // YYYYMM: SUBSTR 1-4 is the year and SUBSTR 5-2 is the month. A value with a day part
            // or a two-digit year would shift those positions.
            var monat = new string(Convert.ToString(filters["monat"]).Where(char.IsDigit).ToArray());

            // The unit of work is used only for the read and is disposed before the rows are
            // mapped. Mapping works on the already materialised result.
            using (var uow = new UnitOfWork(PayrollPersistenceLayer.XPDl))
            {
                // Picks the database's formatting function for the pension-period column. The date
                // comparisons in the joins are written with TO_DATE, NVL and SUBSTR in any case.
                var func = Commons.DateTimeFormat.MSSQL ? "FORMAT" : "TO_CHAR";

                // The base statement present in every mode has three parts: the employee table ma,
                // the wage-code history row lch valid on the first day of the month, and the
                // insurance row vers. With monat 202403, TO_DATE(FLOOR(202403), 'YYYYMM') is 1
                // March 2024, so a history row running from 15 February with no end joins, while
                // one starting on 2 March does not. The employee key passes through FLOOR before
                // it is compared. All joins are left joins, so an employee without history or
                // insurance still yields a row, with NULLs in those columns.
                var sb = new SelectStatementBuilder()
                    .from<m_MAengesamt>().alias($"{m_MAengesamt.__tableName} ma")
                    .leftJoin<m_LohncodeHist>().alias($"{m_LohncodeHist.__tableName} lch").on($"FLOOR(ma.{m_MAengesamt.col.keyMitarbeiter}) = lch.{m_LohncodeHist.col.keyMitarbeiter} AND lch.{m_LohncodeHist.col.von} <= TO_DATE(FLOOR({monat}), 'YYYYMM') AND (lch.{m_LohncodeHist.col.bis} IS NULL OR lch.{m_LohncodeHist.col.bis} >= TO_DATE(FLOOR({monat}), 'YYYYMM'))")
                    .leftJoin<m_Versicherung>().alias($"{m_Versicherung.__tableName} vers").on($"ma.{m_MAengesamt.col.versicherung} = vers.{m_Versicherung.col.keyVersicherung}");

                // The department history row abt serves only the row-selection condition below;
                // the department names in every column list are read from ma, not from abt.
                if (vers)
                {
                    // The tax-person-type join builds its date as day.month.year text: for monat
                    // 202403, '01.' || SUBSTR(monat, 5, 2) || '.' || SUBSTR(monat, 1, 4) gives
                    // '01.03.2024', which TO_DATE parses with no format mask, so the session's
                    // date format applies. The department join uses the YYYYMM form instead. Both
                    // keep history rows whose start is on or before the first of the month and
                    // whose end is open or not earlier.
                    sb
                       .leftJoin<m_QstPersTypeHist>().alias($"{m_QstPersTypeHist.__tableName} qst").on($"FLOOR(ma.{m_MAengesamt.col.keyMitarbeiter}) = qst.{m_QstPersTypeHist.col.keyMitarbeiter} AND qst.{m_QstPersTypeHist.col.von} <= TO_DATE('01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4)) AND (qst.{m_QstPersTypeHist.col.bis} IS NULL OR qst.{m_QstPersTypeHist.col.bis} >= TO_DATE('01.'|| (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4)))")
                       .leftJoin<m_Abteilung>().alias($"{m_Abteilung.__tableName} abt").on($"FLOOR(ma.{m_MAengesamt.col.keyMitarbeiter}) = abt.{m_Abteilung.col.keyMitarbeiter} AND abt.{m_Abteilung.col.von} <= TO_DATE(FLOOR({monat}), 'YYYYMM') AND (abt.{m_Abteilung.col.bis} IS NULL OR abt.{m_Abteilung.col.bis} >= TO_DATE(FLOOR({monat}), 'YYYYMM'))");
                }

                // The plant-section join is always added because the keyBetriebsteile filter and
                // the bt columns refer to the bt alias.
                sb
                    .leftJoin<m_Betriebsteil>().alias($"{m_Betriebsteil.__tableName} bt").on($"ma.{m_MAengesamt.col.keyBetriebsteil} = bt.{m_Betriebsteil.col.keyBetriebsteil}");

                // The conditions in this block are chained to the where() call with and(), so each
                // one narrows the rows further.
                if (vers)
                {
                    // persNr > -1 drops rows with a negative personnel number. The interpolated
                    // {mode} writes the enum name, so the insurance code is compared with the
                    // literal text 'VERSICHERUNG'. The two NVL conditions pick one qst row and one
                    // abt row per employee: the row whose end date, with a null end read as the
                    // first of the month, equals the greatest end date among that employee's rows
                    // covering the same day.
                    sb
                        .where($"ma.{m_MAengesamt.col.persNr} > -1 AND vers.{m_Versicherung.col.VERSICHERUNGCODE} = '{mode}'")
                        .and($"NVL(qst.{m_QstPersTypeHist.col.bis}, TO_DATE('01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4))) = (select max(qst_inner.{m_QstPersTypeHist.col.bis}) from {m_QstPersTypeHist.__tableName} qst_inner where qst_inner.{m_QstPersTypeHist.col.keyMitarbeiter} = qst.{m_QstPersTypeHist.col.keyMitarbeiter} AND qst_inner.{m_QstPersTypeHist.col.von} <= TO_DATE('01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4)) AND (qst_inner.{m_QstPersTypeHist.col.bis} IS NULL OR qst_inner.{m_QstPersTypeHist.col.bis} >= TO_DATE('01.'|| (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4))))")
                        .and($"NVL(abt.{m_Abteilung.col.BIS}, TO_DATE(FLOOR({monat}), 'YYYYMM')) = (select max(abt_inner.{m_Abteilung.col.BIS}) from {m_Abteilung.__tableName} abt_inner where abt_inner.{m_Abteilung.col.keyMitarbeiter} = abt.{m_Abteilung.col.keyMitarbeiter} and abt_inner.{m_Abteilung.col.VON} <= TO_DATE(FLOOR({monat}), 'YYYYMM') and (abt_inner.{m_Abteilung.col.BIS} IS null or abt_inner.{m_Abteilung.col.BIS} >= TO_DATE(FLOOR({monat}), 'YYYYMM')))");

                    // Traced for monat 202403, the upper bound runs: '2024.03' parses to 1 March
                    // 2024, minus one day is 29 February, add_months gives 31 March, minus one
                    // more day gives 30 March. The lower bound TO_DATE('202403', 'YYYYMM') + -1 is
                    // 29 February, so an insurance ending on or after that day passes, and a null
                    // end date, read as 1 March, passes as well.
                    if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG)
                    {
                        // The right side is built in steps. Parse the first of the month, subtract
                        // one day to reach the last day of the previous month, add one month to
                        // reach the last day of this month, then subtract one more day. A missing
                        // start date counts as the first of the month, so it always passes this
                        // test.
                        sb
                            .and($"NVL(ma.{m_MAengesamt.col.VERSICHERUNGDATUMVON}, TO_DATE('{monat}', 'YYYYMM')) <= add_months(TO_DATE(substr({monat},0,4) || '.' || substr({monat},5,2),'YYYY.MM') - 1 , 1) - 1")
                            .and($"NVL(ma.{m_MAengesamt.col.VERSICHERUNGDATUMBIS}, TO_DATE('{monat}', 'YYYYMM')) >= TO_DATE('{monat}', 'YYYYMM') + -1");
                    }
                }

                // VERSICHERUNG_HOLD gets neither the qst and abt joins nor the insurance-code and
                // history-row conditions of VERSICHERUNG; its single extra condition is the check
                // on the insurance end date that follows.
                if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG_HOLD)
                {
                    // Only the column name is appended through and(); the eq_null function
                    // supplies the comparison, and no value is passed for it.
                    sb
                        .and($"ma.{m_MAengesamt.col.VERSICHERUNGDATUMBIS}").check(CustomSqlFunction.eq_null);
                }

                // The plant-section filter is added only when it is non-blank after trimming. An
                // empty filter returns all sections rather than none.
                if (!filters["keyBetriebsteile"].secureTrim().isEmpty())
                {
                    // The raw filter value, not its trimmed form, is handed to the in_ check.
                    // Because bt is a left join, an employee without a plant section has a NULL bt
                    // key and drops out once this filter is active.
                    sb.and($"bt.{m_Betriebsteil.col.keyBetriebsteil}").check(CustomSqlFunction.in_, filters["keyBetriebsteile"]);
                }

                // Rows come back in personnel-number order. With a row limit, this order also
                // decides which employees are kept: for rowLimit 10, the ten lowest personnel
                // numbers in the database's sort for that column.
                sb.orderBy($"ma.{m_MAengesamt.col.persNr}");

                // MySQL receives the row limit inside the SQL. Other databases rely on
                // TopSelectedRecords below and on the flag passed to DBExecuteReader.
                if (Commons.DateTimeFormat.MYSQL)
                {
                    // The builder's own limit is set only here, while the statement below gets
                    // rowLimit in TopSelectedRecords for every database.
                    sb.limit(rowLimit);
                }

                // The statement takes over the column list, tables, where text and ordering as
                // built so far. The mode-specific Expand calls below add to its column list, and
                // DBExecuteReader later joins these parts into the final SQL text.
                // SkipSelectedRecords 0 starts with the first row.
                var stmt = new SelectStatement("MAengesamt")
                {
                    SelectedExpression = sb.selectedColumns,
                    SelectedTables = sb.fromTables,
                    WhereExpression = sb.whereCriteria,
                    OrderByFields = sb.orderByFields,
                    SkipSelectedRecords = 0,
                    TopSelectedRecords = rowLimit
                };

                // A builder that ends its column list with a trailing separator would leave
                // invalid SQL before FROM, so the trailing comma is trimmed.
                if (stmt.SelectedExpression.EndsWith(", ")) stmt.SelectedExpression = stmt.SelectedExpression.TrimCommasList();

                // The column order in each mode's Expand fixes the Values indexes read in the
                // matching mapping block below. Inserting, removing or reordering a column here
                // shifts every later index there.
                if (mode == GlobalMutationenMitGlobalmutSettings.MODE.LOHNCODE)
                {
                    // LOHNCODE selects 25 columns directly from ma and none from qst, abt, bt or
                    // vers. In this layout the insurance names sit at 17 DE, 18 FR, 19 IT and 20
                    // EN, the order the LOHNCODE mapping block reads them in.
                    stmt.Expand($"ma.{m_MAengesamt.col.keyMitarbeiter}, ma.{m_MAengesamt.col.persNr}, ma.{m_MAengesamt.col.name}, ma.{m_MAengesamt.col.vorname}, ma.{m_MAengesamt.col.gebdatum}, ma.{m_MAengesamt.col.kuerzel}, ma.{m_MAengesamt.col.geschlecht}, ma.{m_MAengesamt.col.abteilungDE}, ma.{m_MAengesamt.col.abteilungFR}, ma.{m_MAengesamt.col.abteilungEN}, ma.{m_MAengesamt.col.abteilungIT}, ma.{m_MAengesamt.col.ort}, ma.{m_MAengesamt.col.plz}, ma.{m_MAengesamt.col.lohncodeDE}, ma.{m_MAengesamt.col.lohncodeFR}, ma.{m_MAengesamt.col.lohncodeEN}, ma.{m_MAengesamt.col.lohncodeIT}, ma.{m_MAengesamt.col.versicherungDE}, ma.{m_MAengesamt.col.versicherungFR}, ma.{m_MAengesamt.col.versicherungIT}, ma.{m_MAengesamt.col.versicherungEN}, ma.{m_MAengesamt.col.lohncodeVersDE}, ma.{m_MAengesamt.col.lohncodeVersFR}, ma.{m_MAengesamt.col.lohncodeVersEN}, ma.{m_MAengesamt.col.lohncodeVersIT}");
                    // The history key, von and bis land at indexes 25, 26 and 27, after the 25
                    // employee columns (0 to 24).
                    stmt.ExpandSelectedColumns(", lch.lohncodeHistKey, lch.lohncodeHistVon, lch.lohncodeHistBis");
                }

                // Index layout for VERSICHERUNG: 0-10 employee and department, 11 the formatted
                // pension period, 12-14 wage-code history, 15-16 place, 17-20 wage code, 21-24
                // insurance in DE, FR, IT, EN order, 25-28 insurance wage code, and then 29-32
                // plant section and 33 insurance code from the call that follows.
                if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG)
                {
                    // qstPensumZeitraum is trimmed on both sides after formatting with FORMAT on
                    // MSSQL and TO_CHAR elsewhere. The insurance names are listed DE, FR, IT, EN,
                    // which is not the order used for the other language groups.
                    stmt.Expand($"ma.{m_MAengesamt.col.keyMitarbeiter}, ma.{m_MAengesamt.col.persNr}, ma.{m_MAengesamt.col.name}, ma.{m_MAengesamt.col.vorname}, ma.{m_MAengesamt.col.gebdatum}, ma.{m_MAengesamt.col.kuerzel}, ma.{m_MAengesamt.col.geschlecht}, ma.{m_MAengesamt.col.abteilungDE}, ma.{m_MAengesamt.col.abteilungFR}, ma.{m_MAengesamt.col.abteilungEN}, ma.{m_MAengesamt.col.abteilungIT}, rtrim(ltrim({func}(qst.{m_QstPersTypeHist.col.pensenZeitraum}))) qstPensumZeitraum, lch.lohncodeHistKey, lch.lohncodeHistVon, lch.lohncodeHistBis, ma.{m_MAengesamt.col.ort}, ma.{m_MAengesamt.col.plz}, ma.{m_MAengesamt.col.lohncodeDE}, ma.{m_MAengesamt.col.lohncodeFR}, ma.{m_MAengesamt.col.lohncodeEN}, ma.{m_MAengesamt.col.lohncodeIT}, ma.{m_MAengesamt.col.versicherungDE}, ma.{m_MAengesamt.col.versicherungFR}, ma.{m_MAengesamt.col.versicherungIT}, ma.{m_MAengesamt.col.versicherungEN}, ma.{m_MAengesamt.col.lohncodeVersDE}, ma.{m_MAengesamt.col.lohncodeVersFR}, ma.{m_MAengesamt.col.lohncodeVersEN}, ma.{m_MAengesamt.col.lohncodeVersIT}");
                    // The plant-section names and the insurance code are added after the employee
                    // columns, under the aliases used by the mapping blocks.
                    stmt.ExpandSelectedColumns($", bt.{m_Betriebsteil.col.BETRIEBSTEILDE} betriebsteilDE, bt.{m_Betriebsteil.col.BETRIEBSTEILFR} betriebsteilFR, bt.{m_Betriebsteil.col.BETRIEBSTEILEN} betriebsteilEN, bt.{m_Betriebsteil.col.BETRIEBSTEILIT} betriebsteilIT, vers.{m_Versicherung.col.VERSICHERUNGCODE} versCode");
                }

                // VERSICHERUNG_HOLD uses the VERSICHERUNG column list without the pension-period
                // column, because this mode has no qst join. Every later index is therefore one
                // lower than in VERSICHERUNG; for example, the plant-section names start at 28
                // instead of 29.
                if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG_HOLD)
                {
                    // Column order for this mode: 0-10 employee and department, 11-13 wage-code
                    // history, 14-15 place, 16-19 wage code, 20-23 insurance (DE, FR, IT, EN),
                    // 24-27 insurance wage code. The next call then adds 28-31 plant section and 32
                    // insurance code.
                    stmt.Expand($"ma.{m_MAengesamt.col.keyMitarbeiter}, ma.{m_MAengesamt.col.persNr}, ma.{m_MAengesamt.col.name}, ma.{m_MAengesamt.col.vorname}, ma.{m_MAengesamt.col.gebdatum}, ma.{m_MAengesamt.col.kuerzel}, ma.{m_MAengesamt.col.geschlecht}, ma.{m_MAengesamt.col.abteilungDE}, ma.{m_MAengesamt.col.abteilungFR}, ma.{m_MAengesamt.col.abteilungEN}, ma.{m_MAengesamt.col.abteilungIT}, lch.lohncodeHistKey, lch.lohncodeHistVon, lch.lohncodeHistBis, ma.{m_MAengesamt.col.ort}, ma.{m_MAengesamt.col.plz}, ma.{m_MAengesamt.col.lohncodeDE}, ma.{m_MAengesamt.col.lohncodeFR}, ma.{m_MAengesamt.col.lohncodeEN}, ma.{m_MAengesamt.col.lohncodeIT}, ma.{m_MAengesamt.col.versicherungDE}, ma.{m_MAengesamt.col.versicherungFR}, ma.{m_MAengesamt.col.versicherungIT}, ma.{m_MAengesamt.col.versicherungEN}, ma.{m_MAengesamt.col.lohncodeVersDE}, ma.{m_MAengesamt.col.lohncodeVersFR}, ma.{m_MAengesamt.col.lohncodeVersEN}, ma.{m_MAengesamt.col.lohncodeVersIT}");
                    // The bt and vers aliases can be used here because the base statement adds
                    // both joins in every mode.
                    stmt.ExpandSelectedColumns($", bt.{m_Betriebsteil.col.BETRIEBSTEILDE} betriebsteilDE, bt.{m_Betriebsteil.col.BETRIEBSTEILFR} betriebsteilFR, bt.{m_Betriebsteil.col.BETRIEBSTEILEN} betriebsteilEN, bt.{m_Betriebsteil.col.BETRIEBSTEILIT} betriebsteilIT, vers.{m_Versicherung.col.VERSICHERUNGCODE} versCode");
                }

                // The deduction-type subquery masry reads salary rows whose deduction-type code is
                // one of the codes taken from abzugsartMlcs and whose employee key is in a list
                // derived from stmt by SelectedPropToInClausePrefix with the prefix "ma.". Each
                // salary row's end date is compared with the first of the month in DD.MM.YYYY
                // form, and the rows are ordered by employee key.
                if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG && abzugsartMlcs.isNotEmpty())
                {
                    // Reassigns sb to build a separate subquery. The outer statement was already
                    // copied from the old builder into stmt, so it is unaffected.
                    sb = new SelectStatementBuilder()
                        .from<m_MASalary>().alias($"{m_MASalary.__tableName} masry")
                        .leftJoin<m_Abzugsart>().alias($"{m_Abzugsart.__tableName} abz").on($"masry.{m_MASalary.col.keyAbzugsart} = abz.{m_Abzugsart.col.keyAbzugsart}")
                        .where($"abz.{m_Abzugsart.col.ABZUGSARTCODE}").check(CustomSqlFunction.in_, abzugsartMlcs.extractField(m_Abzugsart.col.ABZUGSARTCODE))
                        .and($"masry.{m_MASalary.col.keyMitarbeiter}").check(CustomSqlFunction.in_, Commons.Extensions.SelectedPropToInClausePrefix("ma.", m_MAengesamt.col.keyMitarbeiter, stmt))
                        .and($"masry.{m_MASalary.col.von}").check(CustomSqlFunction.and_, $"'01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4), 'DD.MM.YYYY')) AND masry.{m_MASalary.col.bis} >= TO_DATE('01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4), 'DD.MM.YYYY')")
                        .orderBy($"masry.{m_MASalary.col.keyMitarbeiter}");

                    // No TopSelectedRecords is set on the subquery, so rowLimit applies only to
                    // the outer statement.
                    var stmt2 = new SelectStatement("MASalary")
                    {
                        SelectedExpression = sb.selectedColumns,
                        SelectedTables = sb.fromTables,
                        WhereExpression = sb.whereCriteria,
                        OrderByFields = sb.orderByFields,
                        SkipSelectedRecords = 0
                    };

                    // The four deduction-type names are appended after index 33, so in this branch
                    // they land at 34 to 37. The deduction-type mapping block reads them there
                    // without any length guard.
                    stmt.Expand(", masry.abzugsartDE, masry.abzugsartFR, masry.abzugsartEN, masry.abzugsartIT");
                    // The salary subquery is joined as a derived table named masry. The four
                    // abzugsart columns added just above resolve against that alias, so the Expand
                    // and the ExpandList must stay together.
                    stmt.ExpandList(" LEFT JOIN (" + stmt2.SQLText + ") masry ON ma.keyMitarbeiter = masry.keyMitarbeiter ");

                    // Only MSSQL needs the statement reassembled after a derived-table join is
                    // added. Other databases use the expanded parts as they are.
                    if (DateTimeFormat.MSSQL)
                    {
                        // On MSSQL the statement is rebuilt after both the Expand and the
                        // ExpandList, so the rebuilt text contains the new columns and the
                        // derived-table join.
                        stmt.Assembly();
                    }
                }

                // The pension-fund subquery inner-joins the insurance table, so only rows whose
                // insurance code is in versicherungMlcs remain. It left-joins the pension fund, so
                // an insurance without one yields a NULL code and NULL names. It is built
                // independently of the deduction-type subquery, and when both lists are non-empty
                // both derived tables are joined.
                if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG && versicherungMlcs.isNotEmpty())
                {
                    // The alias vers inside this subquery names a separate instance of the
                    // insurance table. It is enclosed in the derived table and does not clash with
                    // the outer vers join. The employee-key list and the period check follow the
                    // deduction-type subquery, with mavers in place of masry.
                    sb = new SelectStatementBuilder()
                        .from<m_MAVers>().alias($"{m_MAVers.__tableName} mavers")
                        .join<m_Versicherung>().alias($"{m_Versicherung.__tableName} vers").on($"mavers.{m_MAVers.col.keyVersicherung} = vers.{m_Versicherung.col.keyVersicherung}")
                        .leftJoin<m_BvgPK>().alias($"{m_BvgPK.__tableName} bvgpk").on($"mavers.{m_MAVers.col.keyBvgpk} = bvgpk.{m_BvgPK.col.keyBvgpk}")
                        .where($"vers.{m_Versicherung.col.VERSICHERUNGCODE}").check(CustomSqlFunction.in_, versicherungMlcs.extractField(m_Versicherung.col.VERSICHERUNGCODE))
                        .and($"mavers.{m_MAVers.col.keyMitarbeiter}").check(CustomSqlFunction.in_, Commons.Extensions.SelectedPropToInClausePrefix("ma.", m_MAengesamt.col.keyMitarbeiter, stmt))
                        .and($"mavers.{m_MAVers.col.von}").check(CustomSqlFunction.and_, $"'01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4), 'DD.MM.YYYY')) AND mavers.{m_MAVers.col.bis} >= TO_DATE('01.' || (SUBSTR({monat}, 5, 2)) || '.' || SUBSTR({monat}, 1, 4), 'DD.MM.YYYY')")
                        .orderBy($"mavers.{m_MAVers.col.keyMitarbeiter}");

                    // The selected columns are written out so the subquery exposes keyMitarbeiter
                    // for the outer join and the pension-fund code and names under fixed aliases.
                    var stmt2 = new SelectStatement("MAVers")
                    {
                        SelectedExpression = $"mavers.{m_MAVers.col.keyMitarbeiter} keyMitarbeiter, bvgpk.{m_BvgPK.col.BVGPKCODE} bvgPKCode, bvgpk.{m_BvgPK.col.BEZEICHNUNGDE} bvgPKBezeichnungDE, bvgpk.{m_BvgPK.col.BEZEICHNUNGFR} bvgPKBezeichnungFR, bvgpk.{m_BvgPK.col.BEZEICHNUNGEN} bvgPKBezeichnungEN, bvgpk.{m_BvgPK.col.BEZEICHNUNGIT} bvgPKBezeichnungIT",
                        SelectedTables = sb.fromTables,
                        WhereExpression = sb.whereCriteria,
                        OrderByFields = sb.orderByFields,
                        WhereClause = stmt.WhereClause.Replace(" (ma.versicherungDatumBis", " (mavers.bis"),
                        SkipSelectedRecords = 0
                    };

                    // These five columns are appended after whatever the statement already
                    // selects. Without deduction types, Code lands at 34 and the names at 35 to
                    // 38. With deduction types, Code is at 38 and the names at 39 to 42. The
                    // mapping blocks guard these positions with Values.Length checks, so rows
                    // still map when this subquery was not added.
                    stmt.Expand(", Code, bvgPKBezeichnungDE, bvgPKBezeichnungFR, bvgPKBezeichnungEN, bvgPKBezeichnungIT");
                    // The insurance subquery joins as the derived table mavers and produces one
                    // output row per matching insurance row. An employee with several matches
                    // appears more than once.
                    stmt.ExpandList(" LEFT JOIN (" + stmt2.SQLText + ") mavers ON ma.keyMitarbeiter = mavers.keyMitarbeiter ");

                    if (DateTimeFormat.MSSQL)
                    {
                        // As with the deduction-type join, the MSSQL rebuild comes after the
                        // ExpandList, so the pension-fund join is part of the rebuilt text.
                        stmt.Assembly();
                    }
                }

                // The final text is assembled from the statement's parts in the order select,
                // from, where, clause, order. The boolean tells the reader whether a row limit
                // applies, so rowLimit 0 or negative returns every row.
                sts = SQLFun.DBExecuteReader(uow, stmt.WhereClause, $"{stmt.SelectedExpression} FROM {stmt.SelectedTables} {stmt.WhereExpression} {stmt.WhereClause} {stmt.OrderByFields}", stmt.SelectedExpression, rowLimit > 0);
            }

            // LOHNCODE rows follow the 28-column layout: 0 to 24 from the employee table and 25 to
            // 27 from the wage-code history. The subqueries are added only in VERSICHERUNG, so
            // these rows never carry extra columns.
            if (mode == GlobalMutationenMitGlobalmutSettings.MODE.LOHNCODE)
            {
                // When every returned row has only empty values, the result is an empty list
                // rather than a list of blank employees. A NULL key would otherwise fail in
                // Convert.ToInt32.
                if (sts[0].Rows.All(x => Commons.Extensions.IsNullOrEmpty(x.Values)))
                {
                    // A new, empty list is returned here, which callers can tell apart from the
                    // null returned for a mode that no branch handles.
                    return new List<MitarbeiterMitLc>();
                }

                // Gebdatum is cast to string and parsed with DateTime.Parse, so the current
                // culture decides how it is read. The history key is read with secureTrimAsLong
                // and cast to int?, and both history dates are read with nullSaveTrimAsDateTime
                // rather than by a direct cast.
                var mitarbeiter = (from x in sts[0].Rows
                                   let keyMitarbeiter = Convert.ToInt32(x.Values[0])
                                   let persNr = Commons.Extensions.SecureTrim(x.Values[1])
                                   let name = Commons.Extensions.SecureTrim(x.Values[2])
                                   let vorname = Commons.Extensions.SecureTrim(x.Values[3])
                                   let gebdatum = x.Values[4] != null ? (DateTime?)DateTime.Parse((string)x.Values[4]) : null
                                   let kuerzel = Commons.Extensions.SecureTrim(x.Values[5])
                                   let geschlecht = Commons.Extensions.SecureTrim(x.Values[6])
                                   let abteilungDE = Commons.Extensions.SecureTrim(x.Values[7])
                                   let abteilungFR = Commons.Extensions.SecureTrim(x.Values[8])
                                   let abteilungEN = Commons.Extensions.SecureTrim(x.Values[9])
                                   let abteilungIT = Commons.Extensions.SecureTrim(x.Values[10])
                                   let ort = Commons.Extensions.SecureTrim(x.Values[11])
                                   let plz = Commons.Extensions.SecureTrim(x.Values[12])
                                   let lohncodeDE = Commons.Extensions.SecureTrim(x.Values[13])
                                   let lohncodeFR = Commons.Extensions.SecureTrim(x.Values[14])
                                   let lohncodeEN = Commons.Extensions.SecureTrim(x.Values[15])
                                   let lohncodeIT = Commons.Extensions.SecureTrim(x.Values[16])
                                   let versicherungDE = Commons.Extensions.SecureTrim(x.Values[17])
                                   let versicherungFR = Commons.Extensions.SecureTrim(x.Values[18])
                                   let versicherungIT = Commons.Extensions.SecureTrim(x.Values[19])
                                   let versicherungEN = Commons.Extensions.SecureTrim(x.Values[20])
                                   let lohncodeVersDE = Commons.Extensions.SecureTrim(x.Values[21])
                                   let lohncodeVersFR = Commons.Extensions.SecureTrim(x.Values[22])
                                   let lohncodeVersEN = Commons.Extensions.SecureTrim(x.Values[23])
                                   let lohncodeVersIT = Commons.Extensions.SecureTrim(x.Values[24])
                                   let lohncodeHistKey = (int?)x.Values.secureTrimAsLong(25)
                                   let lohncodeHistVon = x.Values.nullSaveTrimAsDateTime(26)
                                   let lohncodeHistBis = x.Values.nullSaveTrimAsDateTime(27)
                                   select new MitarbeiterMitLc
                                   {
                                       // The LOHNCODE result leaves the plant-section,
                                       // insurance-code, deduction-type and pension-fund
                                       // properties at their defaults, because its layout has no
                                       // such columns.
                                       KeyMitarbeiter = keyMitarbeiter,
                                       PersNr = Commons.Extensions.SecureTrim(persNr),
                                       Name = Commons.Extensions.SecureTrim(name),
                                       Vorname = Commons.Extensions.SecureTrim(vorname),
                                       Gebdatum = gebdatum,
                                       Kuerzel = Commons.Extensions.SecureTrim(kuerzel),
                                       Geschlecht = Commons.Extensions.SecureTrim(geschlecht),
                                       AbteilungDE = Commons.Extensions.SecureTrim(abteilungDE),
                                       AbteilungFR = Commons.Extensions.SecureTrim(abteilungFR),
                                       AbteilungEN = Commons.Extensions.SecureTrim(abteilungEN),
                                       AbteilungIT = Commons.Extensions.SecureTrim(abteilungIT),
                                       Ort = Commons.Extensions.SecureTrim(ort),
                                       Plz = Commons.Extensions.SecureTrim(plz),
                                       LohncodeDE = Commons.Extensions.SecureTrim(lohncodeDE),
                                       LohncodeFR = Commons.Extensions.SecureTrim(lohncodeFR),
                                       LohncodeEN = Commons.Extensions.SecureTrim(lohncodeEN),
                                       LohncodeIT = Commons.Extensions.SecureTrim(lohncodeIT),
                                       VersicherungDE = Commons.Extensions.SecureTrim(versicherungDE),
                                       VersicherungFR = Commons.Extensions.SecureTrim(versicherungFR),
                                       VersicherungIT = Commons.Extensions.SecureTrim(versicherungIT),
                                       VersicherungEN = Commons.Extensions.SecureTrim(versicherungEN),
                                       LohncodeVersDE = Commons.Extensions.SecureTrim(lohncodeVersDE),
                                       LohncodeVersFR = Commons.Extensions.SecureTrim(lohncodeVersFR),
                                       LohncodeVersEN = Commons.Extensions.SecureTrim(lohncodeVersEN),
                                       LohncodeVersIT = Commons.Extensions.SecureTrim(lohncodeVersIT),
                                       LohncodeHistoryKey = lohncodeHistKey,
                                       LohncodeHistoryVon = lohncodeHistVon,
                                       LohncodeHistoryBis = lohncodeHistBis
                                   }).ToList();

                // Returning here means a LOHNCODE call never reaches the VERSICHERUNG branches
                // below.
                return mitarbeiter;
            }
            // Each mode maps its rows separately because each mode selects a different column
            // layout. The VERSICHERUNG branches are split by whether deduction types were
            // requested, since that adds the salary subquery columns.
            if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG && !abzugsartMlcs.isNotEmpty())
            {
                // This branch and the deduction-type branch test abzugsartMlcs in complementary
                // ways, so exactly one of them handles any VERSICHERUNG call. Each repeats the
                // empty-result check because each returns on its own.
                if (sts[0].Rows.All(x => Commons.Extensions.IsNullOrEmpty(x.Values)))
                {
                    // The list is returned before any row is parsed.
                    return new List<MitarbeiterMitLc>();
                }

                // The indexes follow the VERSICHERUNG layout: history at 12 to 14, place from 15,
                // insurance IT at 23 and EN at 24, then plant section at 29 to 32 and insurance
                // code at 33. Code at 34 exists only when the pension-fund subquery was joined,
                // which is why its read has a Values.Length check.
                var mitarbeiter = (from x in sts[0].Rows
                                   let keyMitarbeiter = Convert.ToInt32(x.Values[0])
                                   let persNr = Commons.Extensions.SecureTrim(x.Values[1])
                                   let name = Commons.Extensions.SecureTrim(x.Values[2])
                                   let vorname = Commons.Extensions.SecureTrim(x.Values[3])
                                   let gebdatum = x.Values[4] != null ? (DateTime?)DateTime.Parse((string)x.Values[4]) : null
                                   let kuerzel = Commons.Extensions.SecureTrim(x.Values[5])
                                   let geschlecht = Commons.Extensions.SecureTrim(x.Values[6])
                                   let abteilungDE = Commons.Extensions.SecureTrim(x.Values[7])
                                   let abteilungFR = Commons.Extensions.SecureTrim(x.Values[8])
                                   let abteilungEN = Commons.Extensions.SecureTrim(x.Values[9])
                                   let abteilungIT = Commons.Extensions.SecureTrim(x.Values[10])
                                   let ort = Commons.Extensions.SecureTrim(x.Values[15])
                                   let plz = Commons.Extensions.SecureTrim(x.Values[16])
                                   let lohncodeDE = Commons.Extensions.SecureTrim(x.Values[17])
                                   let lohncodeFR = Commons.Extensions.SecureTrim(x.Values[18])
                                   let lohncodeEN = Commons.Extensions.SecureTrim(x.Values[19])
                                   let lohncodeIT = Commons.Extensions.SecureTrim(x.Values[20])
                                   let versicherungDE = Commons.Extensions.SecureTrim(x.Values[21])
                                   let versicherungFR = Commons.Extensions.SecureTrim(x.Values[22])
                                   let versicherungEN = Commons.Extensions.SecureTrim(x.Values[24])
                                   let versicherungIT = Commons.Extensions.SecureTrim(x.Values[23])
                                   let lohncodeVersDE = Commons.Extensions.SecureTrim(x.Values[25])
                                   let lohncodeVersFR = Commons.Extensions.SecureTrim(x.Values[26])
                                   let lohncodeVersEN = Commons.Extensions.SecureTrim(x.Values[27])
                                   let lohncodeVersIT = Commons.Extensions.SecureTrim(x.Values[28])
                                   let lohncodeHistKey = (int?)x.Values.secureTrimAsLong(12)
                                   let lohncodeHistVon = x.Values.nullSaveTrimAsDateTime(13)
                                   let lohncodeHistBis = x.Values.nullSaveTrimAsDateTime(14)
                                   let betriebsteilDE = Commons.Extensions.SecureTrim(x.Values[29])
                                   let betriebsteilFR = Commons.Extensions.SecureTrim(x.Values[30])
                                   let betriebsteilEN = Commons.Extensions.SecureTrim(x.Values[31])
                                   let betriebsteilIT = Commons.Extensions.SecureTrim(x.Values[32])
                                   let versCode = Commons.Extensions.SecureTrim(x.Values[33])
                                   let code = x.Values.Length > 34 ? Commons.Extensions.SecureTrim(x.Values[34]) : null
                                   select new MitarbeiterMitLc
                                   {
                                       // Unlike the LOHNCODE result, this one carries the
                                       // plant-section names, the insurance code and the
                                       // pension-fund Code. Those values are assigned already
                                       // trimmed, without a second SecureTrim.
                                       KeyMitarbeiter = keyMitarbeiter,
                                       PersNr = Commons.Extensions.SecureTrim(persNr),
                                       Name = Commons.Extensions.SecureTrim(name),
                                       Vorname = Commons.Extensions.SecureTrim(vorname),
                                       Gebdatum = gebdatum,
                                       Kuerzel = Commons.Extensions.SecureTrim(kuerzel),
                                       Geschlecht = Commons.Extensions.SecureTrim(geschlecht),
                                       AbteilungDE = Commons.Extensions.SecureTrim(abteilungDE),
                                       AbteilungFR = Commons.Extensions.SecureTrim(abteilungFR),
                                       AbteilungEN = Commons.Extensions.SecureTrim(abteilungEN),
                                       AbteilungIT = Commons.Extensions.SecureTrim(abteilungIT),
                                       BetriebsteilDE = betriebsteilDE,
                                       BetriebsteilFR = betriebsteilFR,
                                       BetriebsteilEN = betriebsteilEN,
                                       BetriebsteilIT = betriebsteilIT,
                                       VersicherungCode = versCode,
                                       Code = code,
                                       LohncodeHistoryKey = lohncodeHistKey,
                                       LohncodeHistoryVon = lohncodeHistVon,
                                       LohncodeHistoryBis = lohncodeHistBis,
                                       Ort = Commons.Extensions.SecureTrim(ort),
                                       Plz = Commons.Extensions.SecureTrim(plz),
                                       LohncodeDE = Commons.Extensions.SecureTrim(lohncodeDE),
                                       LohncodeFR = Commons.Extensions.SecureTrim(lohncodeFR),
                                       LohncodeEN = Commons.Extensions.SecureTrim(lohncodeEN),
                                       LohncodeIT = Commons.Extensions.SecureTrim(lohncodeIT),
                                       VersicherungDE = Commons.Extensions.SecureTrim(versicherungDE),
                                       VersicherungFR = Commons.Extensions.SecureTrim(versicherungFR),
                                       VersicherungIT = Commons.Extensions.SecureTrim(versicherungIT),
                                       VersicherungEN = Commons.Extensions.SecureTrim(versicherungEN),
                                       LohncodeVersDE = Commons.Extensions.SecureTrim(lohncodeVersDE),
                                       LohncodeVersFR = Commons.Extensions.SecureTrim(lohncodeVersFR),
                                       LohncodeVersEN = Commons.Extensions.SecureTrim(lohncodeVersEN),
                                       LohncodeVersIT = Commons.Extensions.SecureTrim(lohncodeVersIT)
                                   }).ToList();

                // Returns the VERSICHERUNG result built without deduction types.
                return mitarbeiter;
            }
            // VERSICHERUNG_HOLD has no subqueries, so its rows have the 33 columns 0 to 32, and
            // none of its reads needs a length check.
            if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG_HOLD)
            {
                // Same empty-result check as the other modes, applied to the VERSICHERUNG_HOLD
                // rows.
                if (sts[0].Rows.All(x => Commons.Extensions.IsNullOrEmpty(x.Values)))
                {
                    return new List<MitarbeiterMitLc>();
                }

                // The indexes follow the column order built for VERSICHERUNG_HOLD. That is why
                // versicherungEN reads 23 and versicherungIT reads 22: the select lists IT before
                // EN.
                var mitarbeiter = (from x in sts[0].Rows
                                   let keyMitarbeiter = Convert.ToInt32(x.Values[0])
                                   let persNr = Commons.Extensions.SecureTrim(x.Values[1])
                                   let name = Commons.Extensions.SecureTrim(x.Values[2])
                                   let vorname = Commons.Extensions.SecureTrim(x.Values[3])
                                   let gebdatum = x.Values[4] != null ? (DateTime?)DateTime.Parse((string)x.Values[4]) : null
                                   let kuerzel = Commons.Extensions.SecureTrim(x.Values[5])
                                   let geschlecht = Commons.Extensions.SecureTrim(x.Values[6])
                                   let abteilungDE = Commons.Extensions.SecureTrim(x.Values[7])
                                   let abteilungFR = Commons.Extensions.SecureTrim(x.Values[8])
                                   let abteilungEN = Commons.Extensions.SecureTrim(x.Values[9])
                                   let abteilungIT = Commons.Extensions.SecureTrim(x.Values[10])
                                   let ort = Commons.Extensions.SecureTrim(x.Values[14])
                                   let plz = Commons.Extensions.SecureTrim(x.Values[15])
                                   let lohncodeDE = Commons.Extensions.SecureTrim(x.Values[16])
                                   let lohncodeFR = Commons.Extensions.SecureTrim(x.Values[17])
                                   let lohncodeEN = Commons.Extensions.SecureTrim(x.Values[18])
                                   let lohncodeIT = Commons.Extensions.SecureTrim(x.Values[19])
                                   let versicherungDE = Commons.Extensions.SecureTrim(x.Values[20])
                                   let versicherungFR = Commons.Extensions.SecureTrim(x.Values[21])
                                   let versicherungEN = Commons.Extensions.SecureTrim(x.Values[23])
                                   let versicherungIT = Commons.Extensions.SecureTrim(x.Values[22])
                                   let lohncodeVersDE = Commons.Extensions.SecureTrim(x.Values[24])
                                   let lohncodeVersFR = Commons.Extensions.SecureTrim(x.Values[25])
                                   let lohncodeVersEN = Commons.Extensions.SecureTrim(x.Values[26])
                                   let lohncodeVersIT = Commons.Extensions.SecureTrim(x.Values[27])
                                   let lohncodeHistKey = (int?)x.Values.secureTrimAsLong(11)
                                   let lohncodeHistVon = x.Values.nullSaveTrimAsDateTime(12)
                                   let lohncodeHistBis = x.Values.nullSaveTrimAsDateTime(13)
                                   let betriebsteilDE = Commons.Extensions.SecureTrim(x.Values[28])
                                   let betriebsteilFR = Commons.Extensions.SecureTrim(x.Values[29])
                                   let betriebsteilEN = Commons.Extensions.SecureTrim(x.Values[30])
                                   let betriebsteilIT = Commons.Extensions.SecureTrim(x.Values[31])
                                   let versCode = Commons.Extensions.SecureTrim(x.Values[32])
                                   select new MitarbeiterMitLc
                                   {
                                       // Matches the VERSICHERUNG result except that no
                                       // pension-fund Code is set, because this mode's statement
                                       // has no pension-fund subquery.
                                       KeyMitarbeiter = keyMitarbeiter,
                                       PersNr = Commons.Extensions.SecureTrim(persNr),
                                       Name = Commons.Extensions.SecureTrim(name),
                                       Vorname = Commons.Extensions.SecureTrim(vorname),
                                       Gebdatum = gebdatum,
                                       Kuerzel = Commons.Extensions.SecureTrim(kuerzel),
                                       Geschlecht = Commons.Extensions.SecureTrim(geschlecht),
                                       AbteilungDE = Commons.Extensions.SecureTrim(abteilungDE),
                                       AbteilungFR = Commons.Extensions.SecureTrim(abteilungFR),
                                       AbteilungEN = Commons.Extensions.SecureTrim(abteilungEN),
                                       AbteilungIT = Commons.Extensions.SecureTrim(abteilungIT),
                                       BetriebsteilDE = betriebsteilDE,
                                       BetriebsteilFR = betriebsteilFR,
                                       BetriebsteilEN = betriebsteilEN,
                                       BetriebsteilIT = betriebsteilIT,
                                       VersicherungCode = versCode,
                                       LohncodeHistoryKey = lohncodeHistKey,
                                       LohncodeHistoryVon = lohncodeHistVon,
                                       LohncodeHistoryBis = lohncodeHistBis,
                                       Ort = Commons.Extensions.SecureTrim(ort),
                                       Plz = Commons.Extensions.SecureTrim(plz),
                                       LohncodeDE = Commons.Extensions.SecureTrim(lohncodeDE),
                                       LohncodeFR = Commons.Extensions.SecureTrim(lohncodeFR),
                                       LohncodeEN = Commons.Extensions.SecureTrim(lohncodeEN),
                                       LohncodeIT = Commons.Extensions.SecureTrim(lohncodeIT),
                                       VersicherungDE = Commons.Extensions.SecureTrim(versicherungDE),
                                       VersicherungFR = Commons.Extensions.SecureTrim(versicherungFR),
                                       VersicherungIT = Commons.Extensions.SecureTrim(versicherungIT),
                                       VersicherungEN = Commons.Extensions.SecureTrim(versicherungEN),
                                       LohncodeVersDE = Commons.Extensions.SecureTrim(lohncodeVersDE),
                                       LohncodeVersFR = Commons.Extensions.SecureTrim(lohncodeVersFR),
                                       LohncodeVersEN = Commons.Extensions.SecureTrim(lohncodeVersEN),
                                       LohncodeVersIT = Commons.Extensions.SecureTrim(lohncodeVersIT)
                                   }).ToList();

                // Returns the VERSICHERUNG_HOLD result.
                return mitarbeiter;
            }
            // Maps rows from the layout that includes the salary and pension-fund subquery
            // columns. The deduction-type values start at index 34, followed by the pension-fund values.
            if (mode == GlobalMutationenMitGlobalmutSettings.MODE.VERSICHERUNG && abzugsartMlcs.isNotEmpty())
            {
                // Reached only when the mode is VERSICHERUNG and abzugsartMlcs is non-empty, so
                // the deduction-type columns 34 to 37 are present. Only the pension-fund reads,
                // which depend on the second subquery, are guarded by Values.Length.
                if (sts[0].Rows.All(x => Commons.Extensions.IsNullOrEmpty(x.Values)))
                {
                    return new List<MitarbeiterMitLc>();
                }

                // For a row of 43 values, the pension-fund code comes from 38 and the DE, FR, EN
                // and IT names from 39 to 42. For a row of 38 values, when no pension-fund
                // subquery was joined, all five stay null.
                var mitarbeiter = (from x in sts[0].Rows
                                   let keyMitarbeiter = Convert.ToInt32(x.Values[0])
                                   let persNr = Commons.Extensions.SecureTrim(x.Values[1])
                                   let name = Commons.Extensions.SecureTrim(x.Values[2])
                                   let vorname = Commons.Extensions.SecureTrim(x.Values[3])
                                   let gebdatum = x.Values[4] != null ? (DateTime?)DateTime.Parse((string)x.Values[4]) : null
                                   let kuerzel = Commons.Extensions.SecureTrim(x.Values[5])
                                   let geschlecht = Commons.Extensions.SecureTrim(x.Values[6])
                                   let abteilungDE = Commons.Extensions.SecureTrim(x.Values[7])
                                   let abteilungFR = Commons.Extensions.SecureTrim(x.Values[8])
                                   let abteilungEN = Commons.Extensions.SecureTrim(x.Values[9])
                                   let abteilungIT = Commons.Extensions.SecureTrim(x.Values[10])
                                   let ort = Commons.Extensions.SecureTrim(x.Values[15])
                                   let plz = Commons.Extensions.SecureTrim(x.Values[16])
                                   let lohncodeDE = Commons.Extensions.SecureTrim(x.Values[17])
                                   let lohncodeFR = Commons.Extensions.SecureTrim(x.Values[18])
                                   let lohncodeEN = Commons.Extensions.SecureTrim(x.Values[19])
                                   let lohncodeIT = Commons.Extensions.SecureTrim(x.Values[20])
                                   let versicherungDE = Commons.Extensions.SecureTrim(x.Values[21])
                                   let versicherungFR = Commons.Extensions.SecureTrim(x.Values[22])
                                   let versicherungEN = Commons.Extensions.SecureTrim(x.Values[24])
                                   let versicherungIT = Commons.Extensions.SecureTrim(x.Values[23])
                                   let lohncodeHistKey = (int?)x.Values.secureTrimAsLong(12)
                                   let lohncodeHistVon = x.Values.nullSaveTrimAsDateTime(13)
                                   let lohncodeHistBis = x.Values.nullSaveTrimAsDateTime(14)
                                   let bvgPKBezeichnungDE = x.Values.Length > 39 ? Commons.Extensions.SecureTrim(x.Values[39]) : null
                                   let bvgPKBezeichnungFR = x.Values.Length > 40 ? Commons.Extensions.SecureTrim(x.Values[40]) : null
                                   let bvgPKBezeichnungEN = x.Values.Length > 41 ? Commons.Extensions.SecureTrim(x.Values[41]) : null
                                   let bvgPKBezeichnungIT = x.Values.Length > 42 ? Commons.Extensions.SecureTrim(x.Values[42]) : null
                                   let bvgPKCode = x.Values.Length > 38 ? Commons.Extensions.SecureTrim(x.Values[38]) : null
                                   let abzugsartDE = Commons.Extensions.SecureTrim(x.Values[34])
                                   let abzugsartFR = Commons.Extensions.SecureTrim(x.Values[35])
                                   let abzugsartEN = Commons.Extensions.SecureTrim(x.Values[36])
                                   let abzugsartIT = Commons.Extensions.SecureTrim(x.Values[37])
                                   select new MitarbeiterMitLc
                                   {
                                       // The properties not assigned here keep their defaults: the
                                       // plant-section names, the insurance code, the pension-fund
                                       // Code and the insurance wage-code names.
                                       KeyMitarbeiter = keyMitarbeiter,
                                       PersNr = Commons.Extensions.SecureTrim(persNr),
                                       Name = Commons.Extensions.SecureTrim(name),
                                       Vorname = Commons.Extensions.SecureTrim(vorname),
                                       Gebdatum = gebdatum,
                                       Kuerzel = Commons.Extensions.SecureTrim(kuerzel),
                                       Geschlecht = Commons.Extensions.SecureTrim(geschlecht),
                                       AbteilungDE = Commons.Extensions.SecureTrim(abteilungDE),
                                       AbteilungFR = Commons.Extensions.SecureTrim(abteilungFR),
                                       AbteilungEN = Commons.Extensions.SecureTrim(abteilungEN),
                                       AbteilungIT = Commons.Extensions.SecureTrim(abteilungIT),
                                       LohncodeHistoryKey = lohncodeHistKey,
                                       LohncodeHistoryVon = lohncodeHistVon,
                                       LohncodeHistoryBis = lohncodeHistBis,
                                       Ort = Commons.Extensions.SecureTrim(ort),
                                       Plz = Commons.Extensions.SecureTrim(plz),
                                       LohncodeDE = Commons.Extensions.SecureTrim(lohncodeDE),
                                       LohncodeFR = Commons.Extensions.SecureTrim(lohncodeFR),
                                       LohncodeEN = Commons.Extensions.SecureTrim(lohncodeEN),
                                       LohncodeIT = Commons.Extensions.SecureTrim(lohncodeIT),
                                       VersicherungDE = Commons.Extensions.SecureTrim(versicherungDE),
                                       VersicherungFR = Commons.Extensions.SecureTrim(versicherungFR),
                                       VersicherungIT = Commons.Extensions.SecureTrim(versicherungIT),
                                       VersicherungEN = Commons.Extensions.SecureTrim(versicherungEN),
                                       BvgPKBezeichnungDE = Commons.Extensions.SecureTrim(bvgPKBezeichnungDE),
                                       BvgPKBezeichnungFR = Commons.Extensions.SecureTrim(bvgPKBezeichnungFR),
                                       BvgPKBezeichnungIT = Commons.Extensions.SecureTrim(bvgPKBezeichnungIT),
                                       BvgPKBezeichnungEN = Commons.Extensions.SecureTrim(bvgPKBezeichnungEN),
                                       BvgPKCode = Commons.Extensions.SecureTrim(bvgPKCode),
                                       AbzugsartDE = Commons.Extensions.SecureTrim(abzugsartDE),
                                       AbzugsartFR = Commons.Extensions.SecureTrim(abzugsartFR),
                                       AbzugsartEN = Commons.Extensions.SecureTrim(abzugsartEN),
                                       AbzugsartIT = Commons.Extensions.SecureTrim(abzugsartIT)
                                   }).ToList();

                // Returns the VERSICHERUNG result built with deduction types.
                return mitarbeiter;
            }

            // A mode that none of the branches above handles produces null, not an empty list, so
            // callers must check for both.
            return null;
        }
    }
}
