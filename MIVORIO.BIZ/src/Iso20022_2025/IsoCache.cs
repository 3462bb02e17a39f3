/*
 * Holds per-run lookup data for building payment files: the standard company record and the bank
 * master entry for each sender's clearing number. Init must run before GetCompany or GetBank. Each
 * Init clears earlier banks, and it returns the same instance so it can be chained after
 * construction.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using System.Collections.Generic;
    using ioc;
    using Commons;
    using DevExpress.Xpo;

    internal class IsoCache
    {
        private sal_firma _company;
        private readonly Clearing _clearingDao = Bootstrapper.GetInstance<Clearing>();

        private readonly Dictionary<string, sal_bankenstamm> _banksByClearing = new Dictionary<string, sal_bankenstamm>();

        public IsoCache Init(Session session, List<Sender> senders)
        {
            _banksByClearing.Clear();

            _company = Firma.StandardFirmaData(session);
            foreach (var sender in senders)
            {
                var bank = _clearingDao.FindByClearing(sender.firma_clearingnr, session);
                // Clearing numbers without a bank are not cached, so GetBank returns null for
                // them. For a repeated clearing number, the first bank found is kept.
                if (bank != null && !_banksByClearing.ContainsKey(sender.firma_clearingnr))
                {
                    _banksByClearing.Add(sender.firma_clearingnr, bank);
                }
            }

            return this;
        }

        public sal_firma GetCompany()
        {
            return _company;
        }

        public sal_bankenstamm GetBank(string clearing)
        {
            return !_banksByClearing.TryGetValue(clearing, out var bank) ? null : bank;
        }
    }
}
