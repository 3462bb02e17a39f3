/*
 * Converts withholding-tax codes in three places: the current code on employees, the code history
 * and the corrections. Each conversion keeps the fifth and sixth characters of the old code and
 * puts the child count between them. QstCodeMigrator handles employees with fk_qst above 0 and
 * logs problems as warnings. QstCodeMigratorKorr converts history first, then corrections,
 * collecting problems in _errors and logging them together at the end. Rows that cannot be
 * converted keep their code but are still saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Dao;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using static Commons.Extensions;


namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class QstCodeMigrator : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Updating QstCodes ");

            System.Collections.Generic.IEnumerable<sal_mitarbeiter> mitarbeiters =
                new XPCollection<sal_mitarbeiter>(uow)
                {
                    Criteria = CriteriaOperator.Parse("fk_qst > 0")
                };

            // DoQstCodeMigration returns every selected employee, changed or not, so all of them
            // are saved in one call.
            var update = new List<sal_mitarbeiter>(mitarbeiters.Count());

            update.AddRange(mitarbeiters.Select(DoQstCodeMigration));

            uow.Save(update);

            Logger.Debug($"{update.Count()} QstCodes updated");
        }

        private sal_mitarbeiter DoQstCodeMigration(sal_mitarbeiter mitarbeiter)
        {
            var oldCode = mitarbeiter.qstcode;

            if (string.IsNullOrWhiteSpace(oldCode))
            {
                Logger.Warn($"Mitarbeiter {mitarbeiter} hat kein QST-Code");
                return mitarbeiter;
            }

            // The conversion reads the characters at zero-based positions 4 and 5, so shorter
            // codes are left as they are.
            if (oldCode.Length < 6)
            {
                Logger.Warn($"Mitarbeiter {mitarbeiter} hat ein ungültige QST-Code: {oldCode}");
                return mitarbeiter;
            }

            // Example: old code ABCDEF with 2 children keeps EF and inserts 2 after its first
            // character, giving E2F. A null qstkinder counts as 0, and 12 children would give
            // E12F.
            var previousCode = oldCode.Substring(4, 2);
            var kidernAnzId = mitarbeiter.qstkinder.GetValueOrDefault();

            var newCode =
                previousCode.Insert(1, kidernAnzId.ToString());

            mitarbeiter.qstcode = newCode;
            Logger.Debug($"Mitarbeiter {mitarbeiter} QSTCode {oldCode} => {newCode}");

            return mitarbeiter;
        }
    }

    internal class QstCodeMigratorKorr : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both Try methods fill this list and Execute reports it once. The list lives as long as
        /// the instance, so messages from several Execute calls on one instance add up.
        /// </summary>
        private readonly List<string> _errors = new List<string>();

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Updating QstCodes in History and Korrekturen ");

            // History is converted before corrections, and each pass loads and saves its own
            // table.
            MigrateMitQstHistory(uow);

            MigrateKorrekturen(uow);

            if (_errors.IsNotNullOrEmpty())
            {
                Logger.Error($"QstCodes in History and Korrekturen updated mit errors");
                Logger.Error(string.Join(Environment.NewLine, _errors));
            }
            else
            {
                Logger.Debug($"QstCodes in History and Korrekturen updated");

            }
        }

        private void MigrateKorrekturen(Session uow)
        {
            using (var mitarbQstKorrs = new XPCollection<sal_mitarbQstKorr>(uow))
            {
                var corrUpdate = new List<sal_mitarbQstKorr>(mitarbQstKorrs.Count);

                corrUpdate.AddRange(mitarbQstKorrs.Select(DoQstCodeMigrationKorrektur));

                uow.Save(corrUpdate);
            }
        }

        private sal_mitarbQstKorr DoQstCodeMigrationKorrektur(sal_mitarbQstKorr corr)
        {
            // The old and new codes are converted separately, each with its own child count; a
            // null code is left untouched and records no error.
            if (corr.QSTCodeOld != null &&
                TryToGetQstCodeFromKorr(corr, Helper.SecureTrim(corr.QSTCodeOld), corr.KinderOld,
                    out var qstCodeOld))
            {
                corr.QSTCodeOld = qstCodeOld;
            }

            if (corr.QSTCode != null &&
                TryToGetQstCodeFromKorr(corr, Helper.SecureTrim(corr.QSTCode), corr.KinderNew,
                    out var qstCodeNew))
            {
                corr.QSTCode = qstCodeNew;
            }

            return corr;
        }

        private void MigrateMitQstHistory(Session uow)
        {
            using (var mitQstsHistList = new XPCollection<sal_mitarbQstCodeHist>(uow))
            {
                var histUpdate = new List<sal_mitarbQstCodeHist>(mitQstsHistList.Count);

                histUpdate.AddRange(mitQstsHistList.Select(DoQstCodeMigrationHistory));

                uow.Save(histUpdate);
            }
        }

        private sal_mitarbQstCodeHist DoQstCodeMigrationHistory(sal_mitarbQstCodeHist hist)
        {
            // A null code is passed on as null, so the Try method can record it as missing.
            if (TryToGetQstCodeFromHist(hist, hist.QstCode == null ? null : Helper.SecureTrim(hist.QstCode), hist.Kinder,
                out var qstCode))
            {
                hist.QstCode = qstCode;
            }
            return hist;
        }

        private bool TryToGetQstCodeFromHist(sal_mitarbQstCodeHist hist, string oldCode, int kinder,
            out string qstCode)
        {
            var ignore = false;
            // Missing and too-short codes are collected rather than thrown, so one bad row does
            // not stop the pass.
            if (oldCode.IsNullOrEmpty())
            {
                _errors.Add($"History {hist.Key_mitarbQst} für {hist.FK_Mitarbeiter} hat kein QST-Code");
                ignore = true;
            }

            if (oldCode != null && oldCode.Length < 6)
            {
                _errors.Add(
                    $"History {hist.Key_mitarbQst} für {hist.FK_Mitarbeiter} hat ein ungültige QST-Code: {oldCode}");
                ignore = true;
            }

            if (ignore)
            {
                qstCode = null;
                return false;
            }

            var newCode = ExtractNewQstCode(oldCode, kinder);

            Logger.Debug($"History {hist.Key_mitarbQst} für {hist.FK_Mitarbeiter} QSTCode {oldCode} => {newCode}");
            qstCode = newCode;
            return true;
        }

        private bool TryToGetQstCodeFromKorr(sal_mitarbQstKorr corr, string oldCode, int? kinder, out string qstCode)
        {
            var ignore = false;

            if (oldCode.Length < 6)
            {
                _errors.Add(
                    $" Korrektur {corr.Key_mitarbQst} für{corr.FK_Mitarbeiter} hat ein ungültige QST-Code: {oldCode}");
                ignore = true;
            }

            // A missing child count is looked up through MitarbeiterKinderDao.AnzahlQstKinder,
            // using the employee key and the abrechnungsdatum of fk_betrifftlohnlauf, so both
            // references must be set.
            if (!kinder.HasValue)
            {
                kinder = MitarbeiterKinderDao.AnzahlQstKinder(corr.FK_Mitarbeiter.key_mitarbeiter,
                    corr.fk_betrifftlohnlauf.abrechnungsdatum);
            }

            if (ignore)
            {
                qstCode = null;
                return false;
            }

            var newCode = ExtractNewQstCode(oldCode, kinder.Value);

            Logger.Debug($"Korrektur {corr.Key_mitarbQst} für{corr.FK_Mitarbeiter} QSTCode {oldCode} => {newCode}");
            qstCode = newCode;
            return true;
        }

        /// <summary>
        /// Both passes use this method. oldCode must have at least 6 characters, which both callers
        /// check first.
        /// </summary>
        private static string ExtractNewQstCode(string oldCode, int kinder)
        {
            var previousCode = oldCode.Substring(4, 2);
            var kidernAnzId = kinder;

            return previousCode.Insert(1, kidernAnzId.ToString());
        }
    }
}
