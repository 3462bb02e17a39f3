/*
 * Turns one employee's salary entries into the amounts of a yearly salary certificate, choosing
 * entries by their LohnausweisAttributes flags. The constructor does all the work at once. It
 * derives the reporting period from the Stellen, resolves the employee's language, and then builds
 * every sum through GetSumValueByRule, which filters the entries and wraps them in a SumEntry tied
 * to that language. Optional sections (fringe benefits, capital payment, charges, pension
 * contribution) come back as null when no entry carries their flags. Everything is read-only
 * afterwards, and NetIncome is the only value recomputed on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    internal class TaxSalaryData
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly ISwissdecDataProvider _dataProvider;
        /// <summary>
        /// Sum of the entries flagged LA_9, LA_101 or LA_102; it is used only by NetIncome.
        /// </summary>
        private readonly SumEntry _abzüge;
        private readonly LohnausweisModel _nla;
        private readonly Language _language;
        private readonly sal_mitarbeiter _mitarbeiter;

        /// <summary>
        /// Picks the wage-type text for the employee's language and falls back to LoaBezeichnung0
        /// when the French, Italian or English text is null or empty; any other language yields
        /// null.
        /// </summary>
        private readonly Func<Language, SalaryExtended, string> LohnartText = (language, salary) =>
        {
            switch (language)
            {
                case Language.De: return salary.LoaBezeichnung0;
                case Language.Fr: return !string.IsNullOrEmpty(salary.LoaBezeichnung1) ? salary.LoaBezeichnung1 : salary.LoaBezeichnung0;
                case Language.It: return !string.IsNullOrEmpty(salary.LoaBezeichnung2) ? salary.LoaBezeichnung2 : salary.LoaBezeichnung0;
                case Language.En: return !string.IsNullOrEmpty(salary.LoaBezeichnung3) ? salary.LoaBezeichnung3 : salary.LoaBezeichnung0;
                default: return null;
            }
        };

        /// <summary>
        /// Order matters: _dataProvider must be set before GetTimePeriod reads its InputParams, and
        /// _language must be resolved before any GetSumValueByRule call, because each SumEntry is
        /// built with it.
        /// </summary>
        public TaxSalaryData(
            ISwissdecDataProvider provider,
            List<sal_xxmitarbeiterstelle> stellen,
            List<SalaryExtended> salaries,
            LohnausweisModel nla,
            sal_mitarbeiter mitarbeiter)
        {
            Logger.Debug("Initializing TaxSalaryData");

            _dataProvider = provider;
            _nla = nla;
            _mitarbeiter = mitarbeiter;

            Stellen = stellen;
            Salaries = salaries;

            Period = GetTimePeriod(Stellen);
            _language = CultureInfoProvider.ByLanguage((Language)mitarbeiter.FK_Sprache.Key_Sprache).Language;
            // An entry counts once even if several of these flags are set, because Where filters
            // whole entries; a null flag counts as not set.
            GrossSalary = GetSumValueByRule(salaries, x => Convert.ToBoolean(x.LohnausweisAttributes.LA_1) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_21) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_22) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_23) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_3) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_4) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_5) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_6) ||
                                                           Convert.ToBoolean(x.LohnausweisAttributes.LA_7));

            Income = GetSumValueByRule(salaries, x => x.LohnausweisAttributes.LA_1);

            AhvContribution = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_9);
            BoardOfDirRemuneration = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_6);
            DeductionAtSource = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_12);
            OtherBenefits = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_7);
            OwnershipRight = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_5);
            SporadicBenefits = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_3);

            FringeBenefits = CreateFringeBenefits();
            CapitalPayment = CreateCapitalPayment();
            Charges = CreateCharges();
            Tax_BVG_LPP_Contribution = CreateTax_BVG_LPP_Contribution();
            _abzüge = GetSumValueByRule(salaries, x => Convert.ToBoolean(x.LohnausweisAttributes.LA_9) ||
                                                       Convert.ToBoolean(x.LohnausweisAttributes.LA_101) ||
                                                       Convert.ToBoolean(x.LohnausweisAttributes.LA_102));
        }

        public List<sal_xxmitarbeiterstelle> Stellen { get; }
        public List<SalaryExtended> Salaries { get; }

        public SumEntry GrossSalary { get; }

        public SumEntry Income { get; }

        /// <summary>
        /// Takes the gross sum minus the sign-changed deduction sum, reading both Value properties
        /// anew on each access.
        /// </summary>
        public double NetIncome => GrossSalary.Value - _abzüge.Value.ChangeSign();

        public AccountingPeriod Period { get; }
        public SumEntry AhvContribution { get; }
        public SumEntry BoardOfDirRemuneration { get; }
        public SumEntry DeductionAtSource { get; }
        public SumEntry OtherBenefits { get; }
        public SumEntry OwnershipRight { get; }
        public SumEntry SporadicBenefits { get; }
        public FringeBenefits FringeBenefits { get; }
        public SumEntry CapitalPayment { get; }
        public Charges Charges { get; }
        public Tax_BVG_LPP_Contribution Tax_BVG_LPP_Contribution { get; }

        /// <summary>
        /// Both fields are always filled once either sum has entries; the missing one still goes
        /// through ChangeSign and Utils.FormatEmptyIfNull.
        /// </summary>
        private Tax_BVG_LPP_Contribution CreateTax_BVG_LPP_Contribution()
        {
            Logger.Debug("Start building Tax_BVG_LPP_Contribution");
            
            var purchase = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_102);
            var regular =  GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_101);

            if (!purchase.HasValue && !regular.HasValue)
            {
                return null;
            }

            return new Tax_BVG_LPP_Contribution
            {
                Purchase = Utils.FormatEmptyIfNull(purchase.Value.ChangeSign()),
                Regular = Utils.FormatEmptyIfNull(regular.Value.ChangeSign())
            };
        }

        /// <summary>
        /// Builds the expense section lazily. charg stays null until the first branch that writes
        /// into it, so the method can return null even when charges is true. For example, if only
        /// LA_1311 entries exist and Rz52eingehalten is true, no branch creates charg and the
        /// method returns null.
        /// </summary>
        private Charges CreateCharges()
        {
            Logger.Debug("Start building Charges");
            
            var eeffektiv = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_1311);
            var aoffizielle = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_1312);
            var rPauschale = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_1321);
            var dAutokosten = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_1322);
            var sBerufskosten = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_1323);
            var sAusbildungskosten = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_133);
            var charges = eeffektiv.HasValue ||
                          aoffizielle.HasValue ||
                          rPauschale.HasValue ||
                          dAutokosten.HasValue ||
                          sBerufskosten.HasValue ||
                          sAusbildungskosten.HasValue; 
            // The wage-type texts are collected before the early return, so they are computed even
            // when no charge exists.
            var aLohnarten = GetLohnartenBez(Salaries, x => x.LohnausweisAttributes.LA_1312);
            var sLohnarten = GetLohnartenBez(Salaries, x => x.LohnausweisAttributes.LA_1323);
            
            if (!charges)
            {
                return null;
            }

            Charges charg = default;

            // This branch depends only on the certificate settings and not on eeffektiv.HasValue,
            // so it fires whenever any charge exists and neither condition is met.
            if (!_nla.Rz52eingehalten && _nla.SpesenReglementGenehmigung == null)
            {
                charg ??= new Charges();
                GetEffective(charg).TravelFoodAccommodation = eeffektiv.FormattedValue;
            }

            if (_nla.ExpatriateGenehmigung == null && aoffizielle.HasValue)
            {
                charg ??= new Charges();
                GetEffective(charg).Other = aoffizielle.AddText(aLohnarten).ToSortSumOptional();
            }

            if (sAusbildungskosten.HasValue)
            {
                charg ??= new Charges();
                charg.Education = sAusbildungskosten.FormattedValue;
            }

            // Without representation, car or other lump-sum entries, charg is returned as built so
            // far, which may still be null.
            if (!rPauschale.HasValue && !dAutokosten.HasValue && !sBerufskosten.HasValue)
            {
                return charg;
            }

            if (rPauschale.HasValue)
            {
                charg ??= new Charges();
                GetLumpSum(charg).Representation = rPauschale.FormattedValue;
            }

            if (dAutokosten.HasValue)
            {
                charg ??= new Charges();
                GetLumpSum(charg).Car = dAutokosten.FormattedValue;
            }

            if (sBerufskosten.HasValue)
            {
                charg ??= new Charges();
                GetLumpSum(charg).Other = sBerufskosten.AddText(sLohnarten).ToSortSum();
            }

            return charg;
        }

        /// <summary>
        /// Creates the LumpSum on first use, so that Representation, Car and Other all land in the
        /// same object.
        /// </summary>
        private LumpSum GetLumpSum(Charges charges)
        {
            if (charges.LumpSum != null)
            {
                return charges.LumpSum;
            }

            charges.LumpSum = new LumpSum();
            return charges.LumpSum;
        }

        /// <summary>
        /// Same lazy creation for Effective, shared by the travel and other-expense branches.
        /// </summary>
        private Effective GetEffective(Charges charges)
        {
            if (charges.Effective != null)
            {
                return charges.Effective;
            }

            charges.Effective = new Effective();
            return charges.Effective;
        }

        /// <summary>
        /// Builds the SumEntry directly rather than through GetSumValueByRule, so that an empty
        /// selection gives null instead of an empty sum.
        /// </summary>
        private SumEntry CreateCapitalPayment()
        {
            Logger.Debug("Start building CapitalPayment");
            
            var benefits = Salaries.Where(x => Convert.ToBoolean(x.LohnausweisAttributes.LA_4)).ToList();
            
            return benefits.Count > 0 
                ? new SumEntry(benefits, _language) 
                : null;
        }

        private FringeBenefits CreateFringeBenefits()
        {
            Logger.Debug("Start building FringeBenefits");
            
            // When none of the three sums has entries, the whole section is null; otherwise only
            // the present parts are set.
            var foodLodging = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_21);
            var companyCars = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_22);
            var other = GetSumValueByRule(Salaries, x => x.LohnausweisAttributes.LA_23);

            if (!foodLodging.HasValue &&
                !companyCars.HasValue &&
                !other.HasValue)
            {
                return null;
            }

            var fringeBenefits = new FringeBenefits();

            if (foodLodging.HasValue)
            {
                fringeBenefits.FoodLodging = foodLodging.FormattedValue;
            }

            if (companyCars.HasValue)
            {
                fringeBenefits.CompanyCar = companyCars.FormattedValue;
            }

            if (other.HasValue)
            {
                fringeBenefits.Other = other.ToSortSum();
            }

            return fringeBenefits;
        }

        #region Helpers

        /// <summary>
        /// stellen must hold at least one item, because First() throws on an empty list.
        /// </summary>
        private AccountingPeriod GetTimePeriod(IEnumerable<sal_xxmitarbeiterstelle> stellen)
        {
            Logger.Debug("Start building AccountingPeriod");
            
            // Sorted by entry date. With several Stellen, the period runs from the earliest entry
            // to the latest exit, or stays open if any Stelle has no exit, and the previous-year
            // rule is not applied.
            var ordered = stellen.OrderBy(x => x.Stelle_Eintritt).ToList();

            // Nur eine Stelle
            if (ordered.Count() == 1)
            {
                // A single Stelle whose exit falls in the previous year gets a period computed in
                // that previous year. Without an exit, or with an exit in any other year, the
                // selected year is used.
                var stelle = ordered.First();

                // Austritt vorhanden
                if (stelle.Stelle_Austritt.HasValue)
                {
                    // Wenn Austritt im Vorjahr ist
                    if (_dataProvider.InputParams.VorJahrDate.InYearRange(stelle.Stelle_Austritt.Value))
                    {
                        // Vorjahr verwenden
                        return new AccountingPeriod(
                            Utils.GetAccountingTimeFrom(stelle.Stelle_Eintritt, _dataProvider.InputParams.VorJahrDate.Start.Year),
                            Utils.GetAccountingTimeTo(stelle.Stelle_Austritt, _dataProvider.InputParams.VorJahrDate.Start.Year));
                    }
                }

                // Betrachtetes Jahr
                return new AccountingPeriod(
                    Utils.GetAccountingTimeFrom(stelle.Stelle_Eintritt, _dataProvider.InputParams.Date.Start.Year),
                    Utils.GetAccountingTimeTo(stelle.Stelle_Austritt, _dataProvider.InputParams.Date.Start.Year));
            }

            // Gewähltes Jahr
            return new AccountingPeriod(
                Utils.GetAccountingTimeFrom(ordered.First().Stelle_Eintritt, _dataProvider.InputParams.Date.Start.Year),
                Utils.GetAccountingTimeTo(ordered.Any(x => !x.Stelle_Austritt.HasValue) ? null : ordered.Max(x => x.Stelle_Austritt), _dataProvider.InputParams.Date.Start.Year));
        }

        /// <summary>
        /// Always returns a SumEntry, even for an empty selection, so callers test HasValue instead
        /// of null; a null predicate result counts as false.
        /// </summary>
        private SumEntry GetSumValueByRule(IEnumerable<SalaryExtended> salaries, Func<SalaryExtended, bool?> predicate) 
            => new SumEntry(salaries.Where(x => Convert.ToBoolean( predicate(x))).ToList(), _language);

        /// <summary>
        /// Returns null only for a null or empty input. If no entry matches, string.Join yields an
        /// empty string instead.
        /// </summary>
        private string GetLohnartenBez(IEnumerable<SalaryExtended> salaries, Func<SalaryExtended, bool?> predicate)
        {
            if (salaries.IsNullOrEmpty())
            {
                return null;
            }

            // Duplicate texts go through FilterDuplicates keyed on the text itself; a null text
            // from LohnartText is joined as an empty item.
            var loaTexts = salaries
                .Where(x => Convert.ToBoolean(predicate(x)))
                .Select(x => LohnartText(_language, x))
                .ToList()
                .FilterDuplicates(x => x);
            
            return string.Join(",", loaTexts);
        }

        #endregion
    }
}
