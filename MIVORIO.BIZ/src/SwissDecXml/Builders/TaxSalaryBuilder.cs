/*
 * Turns one employee's salary rows into the wage certificate part of a Swissdec tax report. The
 * result is a single TaxSalary entry and, unless the certificate type is nla, a single TaxAnnuity
 * entry. Callers set the employee with UseMitarbeiter, then the salary data with UseSalaryData,
 * and only then call Build, because each step reads state stored by the one before. Build picks
 * the employee's positions, loads the certificate settings of the last position, keeps only the
 * salaries of those positions and hands them to TaxSalaryData for the amounts. The other methods
 * read the certificate settings and salary flags to assemble localized remarks, fringe benefit
 * texts, expense rules and standard remarks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using NLog;
using Payroll.Serializers.Xml;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec.Xml;
using TaxSalary = Obbenix.Payroll.Swissdec.Xml.TaxSalary;
using TaxSalaryData = MIVORIO.BIZ.SwissDecXml.Models.TaxSalaryData;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    /// <summary>
    /// Holds per-employee state between the Use calls and Build, so one employee is processed at a
    /// time and the Use calls must be repeated before each Build.
    /// </summary>
    internal class TaxSalaryBuilder : SwissdecBuilderBase<ISwissdecDataProvider, TaxSalaries>
    {
        private static readonly ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Employee being reported; set by UseMitarbeiter and read by every later step, including
        /// UseSalaryData.
        /// </summary>
        private sal_mitarbeiter _mitarbeiter;
        private SalaryData _salaryData;
        private List<SalaryExtended> _salaries;
        /// <summary>
        /// True when the salary data shows a back payment after leaving in the previous year; it
        /// switches GetStellen to the last position up to the previous-year date.
        /// </summary>
        private bool _hasNachzahlungNachAustritt;
        
        /// <summary>
        /// Certificate settings of the employee's last position, or the default set; loaded in
        /// Build and read by all remark and rule methods, which therefore only work once Build has
        /// set it.
        /// </summary>
        private LohnausweisModel _nla;

        /// <summary>
        /// Positions whose salaries are reported; filled in Build from GetStellen.
        /// </summary>
        private List<sal_xxmitarbeiterstelle> _stellen;

        /// <summary>
        /// Keys of employees relevant for tax at source on the input date; filled once in the
        /// constructor and checked in StandardRemark.
        /// </summary>
        private readonly List<int> _qstRelevanteMitarbeiter;
        
        /// <summary>
        /// Report language derived from the employee's language key; it chooses which label and
        /// free text column is read.
        /// </summary>
        private Language _language;

        /// <summary>
        /// Picks the LA_15 label slot for the language: 0 German, 1 French, 2 Italian, 3 English;
        /// any other language yields an empty label.
        /// </summary>
        private readonly Func<SalaryExtended, Language, string> LA_15_Bezeichnung = (salary, language) =>
        {
            switch (language)
            {
                case Language.Deutsch:
                    return salary.LohnausweisAttributes.LA_15_Bezeichnung0;
                case Language.Franzoesisch:
                    return salary.LohnausweisAttributes.LA_15_Bezeichnung1;
                case Language.Italienisch:
                    return salary.LohnausweisAttributes.LA_15_Bezeichnung2;
                case Language.English:
                    return salary.LohnausweisAttributes.LA_15_Bezeichnung3;
                default:
                    return string.Empty;
            }
        };
        
        /// <summary>
        /// Same slot mapping as LA_15_Bezeichnung, applied to the LA_14 labels.
        /// </summary>
        private readonly Func<SalaryExtended, Language, string> LA_14_Bezeichnung = (salary, language) =>
        {
            switch (language)
            {
                case Language.Deutsch:
                    return salary.LohnausweisAttributes.LA_14_Bezeichnung0;
                case Language.Franzoesisch:
                    return salary.LohnausweisAttributes.LA_14_Bezeichnung1;
                case Language.Italienisch:
                    return salary.LohnausweisAttributes.LA_14_Bezeichnung2;
                case Language.English:
                    return salary.LohnausweisAttributes.LA_14_Bezeichnung3;
                default:
                    return string.Empty;
            }
        };
        
        public TaxSalaryBuilder(ISwissdecDataProvider dataProvider) : base(dataProvider)
        {
            Logger.Debug("Initializing Tax Salary Data..");
            // Loaded once here rather than per employee, so the list stays fixed for the builder's
            // lifetime.
            _qstRelevanteMitarbeiter = DataProvider.GetQstRelevantMitarbeiter(DataProvider.InputParams.Date).Select(x => x.key_mitarbeiter).ToList();
        }

        public TaxSalaryBuilder UseMitarbeiter(sal_mitarbeiter mitarbeiter)
        {
            _mitarbeiter = mitarbeiter;
            // The employee's language key is cast to Language and passed through
            // CultureInfoProvider to get the language used for all texts.
            _language = CultureInfoProvider.ByLanguage((Language) _mitarbeiter.FK_Sprache.Key_Sprache).Language;
            return this;
        }

        public TaxSalaryBuilder UseSalaryData(SalaryData salaryData)
        {
            _salaryData = salaryData;
            // Reads _mitarbeiter, so UseMitarbeiter must run first; the flag must also be set
            // before Build, which uses it in GetStellen.
            _hasNachzahlungNachAustritt = _salaryData.HasNachzahlungNachAustrittImVorjahr(_mitarbeiter);
            _salaries = _salaryData.GetSalaries(_mitarbeiter);
            return this;
        }
        
        public override TaxSalaries Build()
        {
            Logger.Debug($"Building Tax Salary Data for mitarbeiter {_mitarbeiter}..");
            
            // Without salaries there is nothing to report, and the caller gets null instead of an
            // empty TaxSalaries.
            if (_salaries.IsNullOrEmpty())
            {
                Logger.Debug($"No Tax Salary Data for mitarbeiter {_mitarbeiter}..");
                return null;
            }
            
            // Materialized once because it is read both for the certificate lookup below and for
            // filtering salaries.
            _stellen = GetStellen(_mitarbeiter).ToList();

            sal_xxmitarbeiterstelle letzteStelle = DataProvider.GetLetzteStelle(_mitarbeiter.key_mitarbeiter, DataProvider.InputParams.Date);
            // With no positions or no last position on the input date, key -1 is passed so the
            // provider returns its default certificate settings.
            if (_stellen.IsNullOrEmpty() || letzteStelle == null)
            {
                _nla = DataProvider.GetNLAByStelleOrDefault(-1);
            }
            else
            {
                _nla = DataProvider.GetNLAByStelleOrDefault(letzteStelle.Key_MaStelle);
            }
            
            // Salaries of positions outside _stellen are dropped; after a back payment following
            // an exit, only salaries of the previous year's last position remain.
            var stelleKeys = _stellen.Select(x => x.Key_MaStelle);
            var salaries = _salaries.Where(x => stelleKeys.Contains(x.StelleKey)).ToList();
            
            // TaxSalaryData computes the amounts from the filtered salaries, while the LA_14 and
            // LA_15 text lines below still read the unfiltered _salaries.
            var data = new TaxSalaryData(DataProvider, _stellen, salaries, _nla, _mitarbeiter);

            var taxSalaries = new TaxSalaries
            {
                TaxSalaryEntries = TaxSalaryEntries(data),
                TaxAnnuityEntries = TaxAnnuityEntries(data)
            };
            
            Logger.Debug($"Finished building Tax Salary Data");
            return taxSalaries;
        }

        private List<TaxAnnuity> TaxAnnuityEntries(TaxSalaryData data)
        {
            // A certificate of type nla gets no annuity entry; every other type gets exactly one.
            if (_nla.LohnausweisTyp == LohnausweisTyp.nla)
                return null;
                
            return new List<TaxAnnuity> { CreateTaxAnnuity(data) };
        }

        private TaxAnnuity CreateTaxAnnuity(TaxSalaryData data)
        {
            Logger.Debug("Start building TaxAnnuity");
            // The format "0.00;-0.00;0.00" has positive, negative and zero sections with the
            // invariant decimal point: 1234.5 becomes "1234.50", -3 becomes "-3.00" and zero
            // "0.00".
            return new TaxAnnuity
            {
                GrossIncome = data.GrossSalary.Value.ToString("0.00;-0.00;0.00",
                    CultureInfo.InvariantCulture),
                Income = data.Income.Value.ToString("0.00;-0.00;0.00",
                    CultureInfo.InvariantCulture),
                NetIncome = Utils.FormatEmptyIfNull(data.NetIncome),
                Period = data.Period.GetTimePeriod()
            };                    
        }
        
        private List<TaxSalary> TaxSalaryEntries(TaxSalaryData data)
        {
            // There is always exactly one TaxSalary per employee.
            return new List<TaxSalary>
            {
                CreateTaxSalary(data)
            };
        }

        private TaxSalary CreateTaxSalary(TaxSalaryData data)
        {
            Logger.Debug("Start building TaxSalary");
            // Combines the certificate's free fringe benefit text with the LA_14 salary lines.
            string otherFringeBenefits = GetOtherFringeBenefits(_language);
            
            // Marker elements such as CanteenLunchCheck and FreeTransport are created empty only
            // when their flag is set and stay null otherwise. Deductions use
            // FormattedValueChangedSign, while other amounts use FormattedValue.
            return new TaxSalary
            {
                AHV_ALV_NBUV_AVS_AC_AANP_Contribution =
                    data.AhvContribution?.FormattedValueChangedSign,
                BVG_LPP_Contribution = data.Tax_BVG_LPP_Contribution,
                BoardOfDirectorsRemuneration =
                    data.BoardOfDirRemuneration?.FormattedValue,
                CanteenLunchCheck = _nla.G_Kantinenverpflegung ? new CanteenLunchCheck() : null,
                CapitalPayment = data.CapitalPayment.ToSortSum(),
                Charges = data.Charges,
                ChargesRule = ChargesRule(),
                DeductionAtSource = data.DeductionAtSource?.FormattedValueChangedSign,
                FreeTransport = _nla.F_UnentBefoerderung ? new FreeTransport() : null,
                FringeBenefits = data.FringeBenefits,
                GrossIncome = data.GrossSalary.Value.ToString("0.00;-0.00;0.00",
                    CultureInfo.InvariantCulture),
                Income = data.Income.Value.ToString("0.00;-0.00;0.00",
                    CultureInfo.InvariantCulture),
                NetIncome = Utils.FormatEmptyIfNull(data.NetIncome),
                OtherBenefits = data.OtherBenefits.ToSortSum(),
                OtherFringeBenefits = otherFringeBenefits,
                OwnershipRight = data.OwnershipRight?.FormattedValue,
                Period = data.Period?.GetTimePeriod(),
                Remark = Remark(),
                SporadicBenefits = data.SporadicBenefits.ToSortSum(),
                StandardRemark = StandardRemark(data.Salaries),
            };
        }

        private string GetOtherFringeBenefits(Language lang)
        {
            // Parts are joined with a newline even when empty, so with no free text and no LA_14
            // lines the result is a lone newline. A null part from an unmatched language counts as
            // empty.
            var ls = new List<string>
            {
                GetGehaltNebenleistungen(lang),
                GetLohnarten14(lang),
            };
            return String.Join(Environment.NewLine, ls);
        }

        private string GetGehaltNebenleistungen(Language language)
        {
            // Reads the free text column for the language; any other language returns null.
            switch (language)
            {
                case Language.Deutsch:
                    return _nla.GehaltNebenleistungen.SecureTrim();
                case Language.Franzoesisch:
                    return _nla.GehaltNebenleistungenFR.SecureTrim();
                case Language.Italienisch:
                    return _nla.GehaltNebenleistungenIT.SecureTrim();
                case Language.English:
                    return _nla.GehaltNebenleistungenEN.SecureTrim();
            }

            return null;
        }

        private string Remark()
        {
            // This order is the order of lines in the remark: field service, expatriate approval,
            // free remarks, LA_15 lines, Geneva text. Empty parts still leave their newline unless
            // all parts are empty, which gives an empty remark.
            var ls = new List<string>
            {
                AussendienstText(),
                ExpatGenehmigungText(),
                GetBemerkungen(_language),
                GetLohnarten15(_language),
                AddSpecialoHandlingForGeneva(_language)
            };
            var remark = String.Join(Environment.NewLine, ls);
            return string.IsNullOrWhiteSpace(remark) ? string.Empty : remark;
        }

        private string AddSpecialoHandlingForGeneva(Language language)
        {
            // A new handler is made per call; it gets the builder's data provider and uses the
            // stored report language and employee.
            var handler = new LohnausweisBemerkungSpecialHandler(DataProvider);
            return handler.GetAdditionalTextForGeneva(_language, _mitarbeiter);
        }

        /// <summary>
        /// Produces one text line per salary type among the rows matching the predicate. Example:
        /// two rows of one type with 100 and 50.5 give "label 150.50". Lines are joined with ";",
        /// and no matching rows give an empty string.
        /// </summary>
        private string GetLohnarten(Func<SalaryExtended, bool> predicate, Func<SalaryExtended, Language, string> bezeichnung)
        {
            var dict  = 
                _salaries.Where(predicate).ToList()
                          .GroupBy(x => x.KeyLohnart)
                          .ToDictionary(g => g.Key, g => g.ToList());

            var list =new  List<string>();
            foreach (var item in dict)
            {
                // Only the first row's label is used for the whole group.
                var lohnart = item.Value?.FirstOrDefault();
                if (lohnart != null)
                {
                    var bezeichnungInLanguage = bezeichnung(lohnart, _language);
                    // Groups built by GroupBy always hold at least one row, so the sum branch is
                    // the one that runs.
                    var sumLohnart = item.Value.IsNullOrEmpty() ? 0 : item.Value.Sum(x => x.Betrag);
                    list.Add($"{bezeichnungInLanguage} {sumLohnart.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture)}");
                }
            }

            return string.Join(";",list);
        }
        
        private string GetLohnarten14(Language language)
        {
            // Rows are selected by their LA_14 flag and labelled with LA_14_Bezeichnung in the
            // stored report language.
            return GetLohnarten(x => Convert.ToBoolean(x.LohnausweisAttributes.LA_14), LA_14_Bezeichnung);
        }

        private string GetLohnarten15(Language language)
        {
            // Same as GetLohnarten14, with the LA_15 flag and labels; its lines end up in the
            // remark rather than the fringe benefits.
            return GetLohnarten(x => Convert.ToBoolean(x.LohnausweisAttributes.LA_15), LA_15_Bezeichnung);
        }

        private string GetBemerkungen(Language lang)
        {
            // Reads the remark column for the language; any other language returns null, which the
            // join in Remark treats as empty.
            switch (lang)
            {
                case Language.Deutsch:
                    return (_nla.Bemerkungen).SecureTrim();
                case Language.Franzoesisch:
                    return (_nla.BemerkungenFR).SecureTrim();
                case Language.Italienisch:
                    return (_nla.BemerkungenIT).SecureTrim();
                case Language.English:
                    return (_nla.BemerkungenEN).SecureTrim();
            }

            return null;
        }
        
        private string ExpatGenehmigungText()
        {
            // No expatriate approval means no text; otherwise the translated template gets the
            // canton's short name and the approval date as yyyy-MM-dd.
            if (_nla.ExpatriateGenehmigung == null)
                return string.Empty;
            
            var kanton = DataProvider.GetKanton(_nla.ExpatriateGenehmigung.KantonKey);
            return string.Format(Commons.Utils.Translate("TaxSalaryRemark_Expat", typeof(Properties.Resources),  _language),
                kanton.Kanton_kurz.SecureTrim(),
                _nla.ExpatriateGenehmigung.Date.ToString("yyyy-MM-dd"));
        }
        
        private string AussendienstText()
        {
            // Without a field service share this remark part is empty.
            if (_nla.AnteilAussendienst == null)
                return string.Empty;
            
            // The share is multiplied by 100 before formatting, so a stored 0.25 is written as
            // "25.00".
            var anteilAussendiensStr = (_nla.AnteilAussendienst.Anteil * 100)
                .Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture);
            
            string text = string.Empty;
            // Each share type has its own translated template, and a type not listed leaves the
            // text empty. Only the advance ruling case also fills in the approving canton and
            // date.
            switch (_nla.AnteilAussendienst.AnteilAussenDienstTyp)
            {
                case AnteilAussenDienstTyp.Effektiv:
                    text =  string.Format(
                        Commons.Utils.Translate("TaxSalaryRemark_Aussendienst_Effektiv",
                            typeof(Properties.Resources),  _language),
                        anteilAussendiensStr);
                    break;
                case AnteilAussenDienstTyp.PausschalBerufsgruppe:
                    text =  string.Format(
                        Commons.Utils.Translate("TaxSalaryRemark_Aussendienst_Pauschal_Berufsgruppe",
                            typeof(Properties.Resources),  _language),
                        anteilAussendiensStr);
                    break;
                case AnteilAussenDienstTyp.PausschalVorabbescheid:
                    var kanton = DataProvider.GetKanton(_nla.AnteilAussendienst.KantonGenehmigung.KantonKey);
                    text =  string.Format(
                        Commons.Utils.Translate("TaxSalaryRemark_Aussendienst_Pauschal_Vorabbescheid",
                            typeof(Properties.Resources),  _language),
                        anteilAussendiensStr,
                        kanton.Kanton_kurz.SecureTrim(),
                        _nla.AnteilAussendienst.KantonGenehmigung.Date.ToString("yyyy-MM-dd"));
                    break;
            }

            return text;
        }

        private StandardRemark StandardRemark(List<SalaryExtended> salaries)
        {
            Logger.Debug("Start building StandardRemark");
            
            // The remark object is created by the first condition that holds, so it stays null
            // when none apply.
            StandardRemark standardRemark = null;

            // The child allowance element is added only for a positive amount; a null or zero
            // amount adds nothing.
            if (_nla.KiZuKostenDurchAusgleichkasse.HasValue)
            {
                if (_nla.KiZuKostenDurchAusgleichkasse > 0)
                {
                    if (standardRemark == null) 
                        standardRemark = new StandardRemark();

                    standardRemark.ChildAllowancePerAHV_AVS = new ChildAllowancePerAHV_AVS()
                    {
                        FamilyIncome = Utils.FormatEmptyIfNull(_nla.KiZuKostenDurchAusgleichkasse)
                    };
                }
            }

            if (_nla.PrivatAnteilGeschAutoAbzuklären)
            {
                if (standardRemark == null)
                    standardRemark = new StandardRemark();
                
                standardRemark.CompanyCarClarify = new CompanyCarClarify();
            }

            // Unlike the boolean flag above, this value goes through Convert.ToBoolean before it
            // is tested.
            if (Convert.ToBoolean(_nla.PrivatAnteilGeschAutoBezahlt))
            {
                if (standardRemark == null)
                    standardRemark = new StandardRemark();
                
                standardRemark.MinimalEmployeeCarPartPercentage = new MinimalEmployeeCarPartPercentage();
            }

            // Relocation costs follow the same rule as child allowances: only a positive amount is
            // written.
            if (_nla.UmzugsKostenDurchAG.HasValue)
            {
                if (_nla.UmzugsKostenDurchAG.Value > 0)
                {
                    if (standardRemark == null)
                        standardRemark = new StandardRemark();
                    
                    standardRemark.RelocationCosts =
                        Utils.FormatEmptyIfNull(_nla.UmzugsKostenDurchAG.Value);
                }
            }

            // An approval for staff share valuation adds the canton and the approval date as a
            // Grant.
            if (_nla.MitarbBeteilugungGenehmigung != null)
            {
                sal_kantone kanton = DataProvider.GetKanton(_nla.MitarbBeteilugungGenehmigung.KantonKey);
                
                if (standardRemark == null)
                    standardRemark = new StandardRemark();
                
                standardRemark.StaffShareMarketValue =
                    new Grant
                    {
                        Canton = TypeConverters.ConvertCantonAndEx(kanton),
                        Allowed = $"{_nla.MitarbBeteilugungGenehmigung.Date:yyyy-MM-dd}"
                    };
            }
            
            // The descriptions of all entries in the report language are joined with commas, so
            // two entries give "A,B".
            if (_nla.MitBeteiligungOhneStEinkommen.IsNotNullOrEmpty())
            {
                var list = new List<string>();
                foreach (MitBeteiligungOhneStEinkommen x in
                         _nla.MitBeteiligungOhneStEinkommen)
                {
                    list.Add(x.DescriptionInLanguage(_language));
                }

                if (standardRemark == null)
                    standardRemark = new StandardRemark();

                standardRemark.StaffShareWithoutTaxableIncome =
                    string.Join(",", list);
            }
            
            // An empty salary list returns null here, including any remarks collected above.
            if (salaries.Count <= 0) 
                return null;

            // The tax at source remark is added only when the run does not suppress tax at source
            // receipts and the employee was in the list loaded in the constructor.
            if (!DataProvider.InputParams.KeineQuellensteuerQuittung)
            {
                if (_qstRelevanteMitarbeiter.Contains(_mitarbeiter.key_mitarbeiter))
                {
                    if (standardRemark == null)
                        standardRemark = new StandardRemark();
                    
                    standardRemark.TaxAtSourcePeriodForObjection =
                        new TaxAtSourcePeriodForObjection();
                }
                
            }

            return standardRemark;
        }
        
        private Obbenix.Payroll.Swissdec.Xml.ChargesRule ChargesRule()
        {
            Logger.Debug("Start building ChargesRule");
            
            // Guidance is set when Rz52eingehalten holds and WithRegulation when an expense
            // regulation approval exists. Both can be present; with neither, the method returns
            // null.
            Obbenix.Payroll.Swissdec.Xml.ChargesRule chargesRule = null;

            if (_nla.Rz52eingehalten)
                chargesRule = new Obbenix.Payroll.Swissdec.Xml.ChargesRule()
                {
                    Guidance = new Guidance()
                };

            if (_nla.SpesenReglementGenehmigung != null)
            {
                sal_kantone kanton = DataProvider.GetKanton(_nla.SpesenReglementGenehmigung.KantonKey);
                if (chargesRule == null)
                    chargesRule = new Obbenix.Payroll.Swissdec.Xml.ChargesRule();
                chargesRule.WithRegulation = new Grant()
                {
                    Allowed = $"{_nla.SpesenReglementGenehmigung.Date:yyyy-MM-dd}",
                    Canton = TypeConverters.ConvertCantonAndEx(kanton)
                };
            }

            return chargesRule;
        }
        
        private IEnumerable<sal_xxmitarbeiterstelle> GetStellen(sal_mitarbeiter mitarbeiter)
        {
            IEnumerable<sal_xxmitarbeiterstelle> stellen;
            // After a back payment following an exit in the previous year, only the last position
            // up to the previous-year date is used; otherwise the positions come from the salary
            // data.
            if (_hasNachzahlungNachAustritt)
            {
                stellen = new List<sal_xxmitarbeiterstelle>()
                    {DataProvider.GetLetzteStelleBisJahr(mitarbeiter.key_mitarbeiter, DataProvider.InputParams.VorJahrDate)};
            }
            else
            {
                stellen = _salaryData.GetStellen(mitarbeiter);
            }

            return stellen;
        }
    }
}
