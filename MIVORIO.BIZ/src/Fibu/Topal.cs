/*
 * Reads one payroll run's nonzero accounting rows with a single parameterised query on the default
 * XPO session and returns them as flat records. Each row joins its debit and credit accounts, cost
 * centres and views, all limited to the same run, plus the employee position's free text and the
 * wage type's names for the row's company. Values are copied by column position, so the query and
 * the mapping must change together.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Reads the accounting rows of a payroll run (sal_jahrfibu) with the account, cost-centre and
    /// project-view codes and the wage type's names that the posting to the accounting server needs.
    /// </summary>
    public class Topal
    {
        /// <summary>
        /// Flat result row; the account, cost-centre and view codes are trimmed, while free texts
        /// and wage-type names keep their stored padding.
        /// </summary>
        public class RecordTopalFibu
        {
            public int Loa { get; set; }
            public DateTime Datum { get; set; }
            public double Betrag { get; set; }
            public string TopalSoll { get; set; }
            public string TopalHaben { get; set; }
            public string TopalKstSoll { get; set; }
            public string TopalKstHaben { get; set; }
            public string TopalSichtSoll { get; set; }
            public string TopalSichtHaben { get; set; }
            public string FibuFreeText { get; set; }
            public string StelleFibuFreeText { get; set; }
            public string LoaBez1 { get; set; }
            public string LoaBez2 { get; set; }
            public string LoaBez3 { get; set; }
            public string LoaBez4 { get; set; }
        }

        public static List<RecordTopalFibu> FibuDetail(int llKey)
        {
            // LEFT JOINs keep a row whose account, cost centre or view key does not resolve within
            // this run; its code then comes back null instead of the row being dropped. Amounts of
            // exactly 0 are skipped, so 0.00 is left out but -12.50 is kept. Rows follow the
            // ascending Key_Jahrfibu order.
            const string sql = "SELECT sal_jahrfibu.FK_Lohnart, sal_jahrfibu.datum, sal_jahrfibu.Betrag, soll.fibukontonr, haben.fibukontonr, " +
                "kstsoll.kstnr, ksthaben.kstnr, sichtsoll.kstnr, sichthaben.kstnr, sal_jahrfibu.fibuFreeText, sal_xxmitarbeiterstelle.FibuFreeText, " +
                "loa.bezeichnung0, loa.bezeichnung1, loa.bezeichnung2, loa.bezeichnung3 " +
                "FROM sal_jahrfibu INNER JOIN sal_jahr ON sal_jahrfibu.FK_Jahr = sal_jahr.Key_Jahr " +
                "LEFT JOIN sal_fibukonto soll ON soll.key_konto = sal_jahrfibu.FK_FibuSoll AND soll.fk_lohnlauf = sal_jahr.FK_LohnLauf " +
                "LEFT JOIN sal_fibukonto haben ON haben.key_konto = sal_jahrfibu.FK_FibuHaben AND haben.fk_lohnlauf = sal_jahr.FK_LohnLauf " +
                "LEFT JOIN sal_kostenstellen kstsoll ON kstsoll.key_kst = sal_jahrfibu.fk_kstnrsoll AND kstsoll.fk_lohnlauf = sal_jahr.FK_LohnLauf " +
                "LEFT JOIN sal_kostenstellen ksthaben ON ksthaben.key_kst = sal_jahrfibu.fk_kstnrhaben AND ksthaben.fk_lohnlauf = sal_jahr.FK_LohnLauf " +
                "LEFT JOIN sal_kstsichtweisen sichtsoll ON sichtsoll.key_kst = sal_jahrfibu.FK_Sicht3Soll AND sichtsoll.fk_lohnlauf = sal_jahr.FK_LohnLauf " +
                "LEFT JOIN sal_kstsichtweisen sichthaben ON sichthaben.key_kst = sal_jahrfibu.FK_Sicht3Haben AND sichthaben.fk_lohnlauf = sal_jahr.FK_LohnLauf " +
                "LEFT JOIN sal_xxmitarbeiterstelle ON sal_jahrfibu.FK_PersStelle = sal_xxmitarbeiterstelle.key_mastelle " +
                "LEFT JOIN sal_lohnarten loa ON loa.Key_Lohnart = sal_jahrfibu.FK_Lohnart AND loa.FK_Firma = sal_jahrfibu.FK_Firma " +
                "WHERE sal_jahr.FK_LohnLauf = @llKey AND sal_jahrfibu.Betrag <> 0 ORDER BY sal_jahrfibu.Key_Jahrfibu";
            var result = new List<RecordTopalFibu>();
            // The run key is bound as the @llKey parameter rather than formatted into the SQL
            // text.
            SelectedData data = XpoDefault.Session.ExecuteQuery(sql, new[] { "llKey" }, new object[] { llKey });
            foreach (SelectStatementResultRow row in data.ResultSet[0].Rows)
            {
                // Indexes 0 to 14 follow the SELECT column order exactly. For example, v[3] is the
                // debit account number and v[4] the credit one.
                object[] v = row.Values;
                result.Add(new RecordTopalFibu
                {
                    Loa = Convert.ToInt32(v[0]),
                    Datum = Convert.ToDateTime(v[1]),
                    Betrag = Convert.ToDouble(v[2]),
                    TopalSoll = (v[3] as string)?.Trim(),
                    TopalHaben = (v[4] as string)?.Trim(),
                    TopalKstSoll = (v[5] as string)?.Trim(),
                    TopalKstHaben = (v[6] as string)?.Trim(),
                    TopalSichtSoll = (v[7] as string)?.Trim(),
                    TopalSichtHaben = (v[8] as string)?.Trim(),
                    FibuFreeText = v[9] as string,
                    StelleFibuFreeText = v[10] as string,
                    LoaBez1 = v[11] as string,
                    LoaBez2 = v[12] as string,
                    LoaBez3 = v[13] as string,
                    LoaBez4 = v[14] as string
                });
            }
            // Returns an empty list, not null, when the run has no nonzero rows.
            return result;
        }
    }
}
