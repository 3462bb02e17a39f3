/*
 * Builds the general payroll data for one company and year from sal_vrJOB00200, joined to the
 * employee, position, company and home-town tables. The employee filter is optional. For each row
 * it resolves the marital status text, points the injected Loer at the row's position and
 * employee, and requests yearly totals for salary codes. Rows with an AHVLohn total of zero are
 * dropped. The remaining rows also get child allowance sums, three Salaer values and an IBAN. The
 * one Loer instance is reused and changed for every row, so AddParameters and then GetData must
 * run on one thread at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using Payroll.Model;
using static MIVORIO.BIZ.BizHelper.PropertyHelper;

namespace MIVORIO.BIZ.Reports.GenerelleLohndaten;

internal class GenerelleLohndatenDevExpressDataProvider
{
    private readonly Loer _loer;
    private int _jahr;
    private System.Collections.Generic.List<int> _mitarbeiterList;
    private int _firma;

    public GenerelleLohndatenDevExpressDataProvider(Loer loer)
    {
        _loer = loer;
    }

    public GenerelleLohndatenDevExpressDataProvider AddParameters(int jahr, List<int> mitarbeiterList,
        int firma)

    {
        _jahr = jahr;
        _mitarbeiterList = mitarbeiterList;
        _firma = firma;
        return this;
    }

    public ArrayList GetData()
    {
        var arrayList = new ArrayList();

       
        var query = "SELECT DISTINCT " + GetPropNames<ReportDaten.RecordGenerelleLohndaten>(ReportDataType.LEAllMA) +
                    " FROM sal_vrJOB00200 " +
                    "LEFT JOIN sal_mitarbeiter ON sal_vrJOB00200.EmplKey = sal_mitarbeiter.key_mitarbeiter" +
                    " LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrJOB00200.EmplKey = sal_xxmitarbeiterstelle.fk_mitarbeiter" +
                    " INNER JOIN sal_vrcCLI00100 ON sal_vrJOB00200.FK_Firma = key_firma" +
                    " LEFT OUTER JOIN sal_ortschaften AS sal_heimatort ON dbo.sal_mitarbeiter.FK_Heimatort = sal_heimatort.key_plzortnr  " +
                    $"WHERE (sal_vrJOB00200.FK_Firma = {_firma})" +
                    " AND sal_mitarbeiter.template = 0 ";


        // A null or empty list leaves the employee filter off, so every employee of the company is
        // read.
        if (_mitarbeiterList.IsNotNullOrEmpty())
        {
            var mitarbeiter = string.Join(",", _mitarbeiterList);
            query += " AND sal_vrJOB00200.EmplKey IN (" + mitarbeiter + ")";
        }

        var data = XpoDefault.Session.ExecuteQuery(query);

        if (data?.ResultSet?.Any(s => s.Rows.Any()) is true)
        {
            for (var i = 0; i < data.ResultSet[0].Rows.Count(); i++)
            {
                var yourRecord =
                    CopyValues(new ReportDaten.RecordGenerelleLohndaten(),
                        data.ResultSet[0].Rows[i].Values,
                        ReportDataType.LEAllMA);


                // The text is set only when the stored key is a defined Zivilstand value.
                // Otherwise Zivilstand keeps whatever CopyValues set.
                if (yourRecord.FK_Zivilstand.HasValue)
                {
                    if (Zivilstand.IsDefined(typeof(Zivilstand), yourRecord.FK_Zivilstand.Value))
                    {
                        yourRecord.Zivilstand =
                            ((Zivilstand)yourRecord.FK_Zivilstand.Value).GetDescription();
                    }
                }

                // The shared Loer is repointed to this record's position and employee before any
                // totals are requested for it.
                _loer.StellenKey = yourRecord.JobKey;
                _loer.PersKey = yourRecord.EmplKey;

                // Every JahresGesLohn call in this loop passes the same arguments except the
                // salary code, with months 1 to 12 and _jahr.
                yourRecord.AHVLohn = _loer.JahresGesLohn(93700, 1, 12, true, 0, false,
                    false, _jahr, true, false, -1, false);


                // Any nonzero AHV total keeps the record, negative totals included. A zero total
                // skips every later lookup for this row.
                if (yourRecord.AHVLohn != 0)
                {
                    // KizBetrieblich is the sum of six salary-code totals. KiZKantonal below sums
                    // four other codes.
                    yourRecord.KizBetrieblich = _loer.JahresGesLohn(15350, 1, 12, true, 0,
                        false, false, _jahr, true, false, -1, false);
                    yourRecord.KizBetrieblich += _loer.JahresGesLohn(15400, 1, 12, true, 0,
                        false, false, _jahr, true, false, -1, false);
                    yourRecord.KizBetrieblich += _loer.JahresGesLohn(15401, 1, 12, true, 0,
                        false, false, _jahr, true, false, -1, false);
                    yourRecord.KizBetrieblich += _loer.JahresGesLohn(15600, 1, 12, true, 0,
                        false, false, _jahr, true, false, -1, false);
                    yourRecord.KizBetrieblich += _loer.JahresGesLohn(15900, 1, 12, true, 0,
                        false, false, _jahr, true, false, -1, false);
                    yourRecord.KizBetrieblich += _loer.JahresGesLohn(16000, 1, 12, true, 0,
                        false, false, _jahr, true, false, -1, false);


                    yourRecord.KiZKantonal = _loer.JahresGesLohn(15360, 1, 12, true, 0, false,
                        false, _jahr, true, false, -1, false);
                    yourRecord.KiZKantonal += _loer.JahresGesLohn(15800, 1, 12, true, 0, false,
                        false, _jahr, true, false, -1, false);
                    yourRecord.KiZKantonal += _loer.JahresGesLohn(15910, 1, 12, true, 0, false,
                        false, _jahr, true, false, -1, false);
                    yourRecord.KiZKantonal += _loer.JahresGesLohn(16010, 1, 12, true, 0, false,
                        false, _jahr, true, false, -1, false);

                    yourRecord.BeschGrad = Salaer.Data(yourRecord.JobKey, 2);

                    yourRecord.Lohnklasse = Salaer.Data(yourRecord.JobKey, 39);

                    yourRecord.ERFA = Salaer.Data(yourRecord.JobKey, 40);

                    // Payout entries are checked in the order Data returns them, and the first
                    // with prioritaet 1 supplies the IBAN. If no entry has prioritaet 1, IBAN is
                    // left as CopyValues set it.
                    var mitarbeiterAuszahlung = new MitarbeiterAuszahlung();
                    foreach (var maData in mitarbeiterAuszahlung.Data(yourRecord.EmplKey))
                    {
                        if (maData.prioritaet == 1)
                        {
                            yourRecord.IBAN = maData.kontonr;
                            break;
                        }
                    }

                    arrayList.Add(yourRecord); //Nur mitarbeiter hinzu welche AHV > O beziehen
                }
            }
        }

        return arrayList;
    }
}
