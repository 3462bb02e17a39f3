/*
 * Adds a withholding-tax code history row for every employee who has a positive fk_qst but no row
 * yet in sal_mitarbQstCodeHist. Execute finds those keys with raw SQL and loads the employees
 * through the Mitarbeiter DAO in the given unit of work. AddQstCodeHistory then builds one record
 * per employee from that employee's current QST fields. Records are only saved into uow; nothing
 * here commits it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MigrationService.API;
using NLog;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    internal class CreateMissingQstCodeHistory : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();
        
        private readonly List<string> _errors = new List<string>();
        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Updating QstCodes in History and Korrekturen ");
            var sql =
                "select key_mitarbeiter from sal_mitarbeiter where fk_qst > 0 and key_mitarbeiter not in (    select FK_Mitarbeiter from sal_mitarbQstCodeHist ) ";
            // ResultSet[0] holds column metadata, which columnMap turns into name-to-position
            // lookups; ResultSet[1] holds the data rows.
            var result = XpoDefault.Session.ExecuteQueryWithMetadata(sql);
            var columnMap = result.ResultSet[0].ColumnNames();
            // All on zero rows is true, so an empty result also returns here.
            if (result.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                Logger.Debug("No person witghou QSTCodeHistory found, skipping");
                return;
            }

            var persIds =
                    result.ResultSet[1].Rows.Where(row => row.Values.IsNotNullOrEmpty() && row.Values[columnMap["key_mitarbeiter"]] != null).Select(row => (int) row.Values[columnMap["key_mitarbeiter"]]).ToList();
            var missingPersons =  _mitarbeiterDao.ByPKs(uow, persIds);
            foreach (sal_mitarbeiter pers in missingPersons)
            {
                AddQstCodeHistory(uow, pers);
            }
        }

        private void AddQstCodeHistory(UnitOfWork uow, sal_mitarbeiter pers)
        {
             Logger.Debug($"Adding Missing MitarbQstCodeHist for {pers}");
            // The child count is taken at the current run's settlement date, and the row is linked
            // to that run via GetAktuellerLL.
            int kids = MitarbeiterKinderDao.AnzahlQstKinder(uow, pers.key_mitarbeiter, Lohnlauf.Abrechnungsdatum);
            var mqh = new sal_mitarbQstCodeHist(uow)
            {
                fk_qstort = pers.fk_qstort,
                fk_kanton = pers.fk_qstort.fk_kanton,
                QstCode = pers.qstcode.SecureTrim(),
                Kinder = kids,
                Sonderfall = Convert.ToInt32(pers.QSTSonderfaelle),
                fk_lohnlauf = Lohnlauf.GetAktuellerLL(uow),
                FK_Mitarbeiter = pers
            };
            mqh.Save();
            Logger.Debug($" Missing MitarbQstCodeHist for {pers} added {mqh}");
            
        }


    }
}
