/*
 * Formula functions of Loer that read allowances, service time, job percentage, FAK and
 * withholding-tax corrections and the in-memory values of the current wage type
 * (PayrollFormulas: ANZKINDER, BETKINDER, ANZAUSBILD, BETAUSBILD, ANZBERKIZU, ANZBERAUZU, DJ_P/S,
 * DMT_P/S, DIENSTJAHRE, STELLENPENSUM, ANSTELLUNGPROZENT, FAKBEITRAG, QSTKORREKTUR,
 * (M)EINHEIT, (M)ANSATZ, (M)BETRAG).
 */
using System;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        /// <summary>The allowance provider of the current employee; made on first use after each reset.</summary>
        private ZulagenProvider GetZulagenProvider()
        {
            return _zulagenProvider ?? (_zulagenProvider = new ZulagenProvider(PersKey));
        }

        /// <summary>Number of children in the i-th child allowance group (children with the same amount), 0 past the end.</summary>
        public int NrKizu(int i) => GetZulagenProvider().GetNrKizu(i);

        /// <summary>Child allowance amount per child of the i-th group, 0 past the end.</summary>
        public double BetragKizu(int i) => GetZulagenProvider().GetBetragKizu(i);

        /// <summary>Number of children in the i-th education allowance group, 0 past the end.</summary>
        public int NrAuzu(int i) => GetZulagenProvider().GetNrAuzu(i);

        /// <summary>Education allowance amount per child of the i-th group, 0 past the end.</summary>
        public double BetragAuZu(int i) => GetZulagenProvider().GetBetragAuZu(i);

        /// <summary>Number of children with an education allowance this month.</summary>
        public int NrAuZuTotal() => GetZulagenProvider().NrAuZuTotal();

        /// <summary>Number of children with a child allowance this month.</summary>
        public int NrKiZuTotal() => GetZulagenProvider().NrKiZuTotal();

        /// <summary>
        /// Months of service up to the billing date moved on by monate months (or up to an earlier
        /// exit), entry and end month both counting: from the person's technical entry (else the
        /// company entry) with bPers, else from the position entry; 0 without an entry.
        /// </summary>
        public int BerechneDienstmonate(int monate, bool bPers)
        {
            var eintritt = bPers ? (_mDtConstTechEintritt != DateTime.MinValue ? _mDtConstTechEintritt : _mDtFirmaEintritt) : _mDtEintritt;
            var austritt = bPers ? _mDtFirmaAustritt : _mDtAustritt;
            return GetMonthsBetween(eintritt == DateTime.MinValue ? (DateTime?)null : eintritt,
                                    austritt == DateTime.MinValue ? (DateTime?)null : austritt,
                                    Lohnlauf.Abrechnungsdatum.AddMonths(monate));
        }

        /// <summary>Completed years of service of the person (whole 12 months of BerechneDienstmonate).</summary>
        public int DJ_P() => BerechneDienstmonate(0, true) / 12;

        /// <summary>Completed years of service in the position.</summary>
        public int DJ_S() => BerechneDienstmonate(0, false) / 12;

        /// <summary>Job percentage of the current position, null when not set.</summary>
        public double? GetStellenPensum() => LoerCache.StellenData(StellenKey)?.Stelle_Pensum;

        /// <summary>Job percentage of the current position, 0 when not set.</summary>
        public double StellenPensum() => GetStellenPensum() ?? 0;

        /// <summary>FAK parameter with code number i of the employee's family allowance fund at the billing date, 0 when none.</summary>
        public double FAKBeitrag(int i) => GetFakProvider().GetFakParameter(i) ?? 0;

        /// <summary>Withholding-tax correction amount of the billing month from the person's QST model, 0 without a model.</summary>
        public double QstKorrektur() => GetQstModel()?.GetKorrektur(Lohnlauf.GetAbrechnungsDatum()) ?? 0;

        /// <summary>Unit of the wage type's entry in the running calculation (in memory), 0 when it has none.</summary>
        public double MEinheit(int s) => MemLoa(s)?.deinheit ?? 0;

        /// <summary>Rate of the wage type's entry in the running calculation, 0 when it has none.</summary>
        public double MAnsatz(int s) => MemLoa(s)?.dansatz ?? 0;

        /// <summary>Amount of the wage type's entry in the running calculation, 0 when it has none.</summary>
        public double MBetrag(int s) => MemLoa(s)?.dbetrag ?? 0;
    }
}
