/*
 * Rewrites the three formula fields (ansatz, einheit, verbuchungsformel) of every non-standard
 * sal_lohnarten row into the new operator syntax. Execute loads the rows, Migrate changes each one
 * in memory, and a single uow.Save writes them all back. Each formula goes through three steps in
 * a fixed order: word operators become symbols, Utils.ReplaceNewLines processes line breaks, and
 * then the pure functions listed by PayrollFormulas get brackets.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.Parser;
using MigrationService.API;
using NLog;
using Commons;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class FormulaMigration : ISqlExecutable
    {
        private readonly PayrollFormulas _payrollFormulas = new PayrollFormulas();
        /// <summary>
        /// Word-to-symbol map handed to Utils.ReplaceOperators; for example, AND in a formula
        /// becomes &amp;&amp; and NOT becomes !.
        /// </summary>
        private readonly Dictionary<string, string> _operators = new Dictionary<string, string>
        {
            {"OR", "||"},
            {"AND", "&&"},
            {"NOT", "!"}
        };
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Migrating Formulas");

            // Rows with Standard set are filtered out, so only non-standard wage types change.
            var loHnArts = new XPCollection<sal_lohnarten>(uow)
                .Where(x => !x.Standard)
                .ToList();

            loHnArts.ForEach(x => Migrate(uow, x));

            uow.Save(loHnArts);

            Logger.Debug("Formulas saved");
        }

        private void Migrate(UnitOfWork uow, sal_lohnarten lohnart)
        {
            Logger.Debug($"Migrating formula for lohnart {lohnart.key.Key_Lohnart}");

            var ansatzFormelMitOperatoren = Utils.ReplaceOperators(lohnart.ansatz, _operators);
            ansatzFormelMitOperatoren = Utils.ReplaceNewLines(ansatzFormelMitOperatoren);

            var einheitFormelMitOperatoren = Utils.ReplaceOperators(lohnart.einheit, _operators);
            einheitFormelMitOperatoren = Utils.ReplaceNewLines(einheitFormelMitOperatoren);

            var verbuchungsFormelMitOperatoren = Utils.ReplaceOperators(lohnart.verbuchungsformel, _operators);
            verbuchungsFormelMitOperatoren = Utils.ReplaceNewLines(verbuchungsFormelMitOperatoren);

            // Brackets are added last, so this step sees text that already has symbol operators
            // and processed line breaks.
            lohnart.ansatz = Utils.AddBracketsToPureFunctions(ansatzFormelMitOperatoren,
                _payrollFormulas.PureFunctions());
            lohnart.einheit = Utils.AddBracketsToPureFunctions(einheitFormelMitOperatoren,
                _payrollFormulas.PureFunctions());
            lohnart.verbuchungsformel = Utils.AddBracketsToPureFunctions(verbuchungsFormelMitOperatoren,
                _payrollFormulas.PureFunctions());

            Logger.Debug($"Lohnart {lohnart.key.Key_Lohnart} migrated");
        }
    }
}
