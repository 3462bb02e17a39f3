/*
 * Gathers four sub-checkers for language keys: MitarbeiterSpracheFkChecker plus the mail-text,
 * options report-language and enabled-report checks.
 */
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Sprache;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class SpracheFkChecker : FkCheckerCompositeBase
    {
        internal SpracheFkChecker()
        {
            Register(new MitarbeiterSpracheFkChecker());
            Register(new MailTexteSpracheFkChecker());
            Register(new OptionReportSpracheFkChecker());
            Register(new ReportSpracheFkChecker());
        }
    }
}
