/*
 * Turns one withholding-tax correction record into a TaxAtSourceCorrection for the declaration.
 * The caller constructs the builder with the data provider and the employee's tax data. It then
 * supplies the correction through Use and, when the canton data flags corrections, a category
 * function through DeclarationCategoryFunction, and finally calls Build. Build looks for a
 * qualifying change record in the reporting month. CreateTaxAtSourceCorrection uses that record's
 * reason code to decide whether the old side, the new side or both carry amounts, while the two
 * category helpers fill both sides from the correction's codes.
 */
using System;
using System.Globalization;
using System.Linq;
using Commons;
using NLog;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    internal class TaxAtSourceCorrectionBuilder
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly ISwissdecDataProvider _dataProvider;

        private readonly QstKantonData _qstKtData;
        private readonly QstData _qstData;
        /// <summary>
        /// Set only through Use; CreateTaxAtSourceCorrection dereferences it without a check, so
        /// Use must come before Build.
        /// </summary>
        private sal_mitarbQstKorr _correction;

        /// <summary>
        /// Invoked only when HasCorrectionsNoKstvTllCurrentLL is true; in that case it must have
        /// been set, or calling the null delegate throws.
        /// </summary>
        private Func<QstKantonData, DeclarationCategory> _declarationCategoryFunction;


        internal TaxAtSourceCorrectionBuilder(ISwissdecDataProvider dataProvider, QstData data, QstKantonData item)
        {
            _dataProvider = dataProvider;
            _qstKtData    = item;
            _qstData      = data;
        }

        public TaxAtSourceCorrectionBuilder Use(sal_mitarbQstKorr correction)
        {
            _correction = correction;
            return this;
        }

        public TaxAtSourceCorrectionBuilder DeclarationCategoryFunction(Func<QstKantonData, DeclarationCategory> function)
        {
            _declarationCategoryFunction = function;
            return this;
        }

        public TaxAtSourceCorrection Build()
        {
            Logger.Debug($"Creating  TaxAtSourceCorrections for {_qstKtData.Mitarbeiter}");
            // Takes the first change record whose payroll run is settled within the reporting
            // month of the input date and whose reason is 17 or 2. If both kinds occur, the order
            // of Mutationen decides which one wins, and finding none leaves mutation null.
            var mutation = _qstKtData.Mutationen
                                     .FirstOrDefault(x =>
                                                         _dataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum) &&
                                                         (x.Grund == 17 || x.Grund == 2) //spec. mutationcodes
                );
            return CreateTaxAtSourceCorrection(mutation);
        }

        /// <summary>
        /// Returns null only when no correction is given. Special-case codes become a predefined
        /// category via the converter, and all others pass through as the plain code, so exactly
        /// one of the two properties is set.
        /// </summary>
        private TaxAtSourceCategory GetTaxAtSourceCategoryNew(sal_mitarbQstCodeHist hist, sal_mitarbQstKorr korrektur)
        {
            if (korrektur is null)
            {
                return null;
            }
            if (Utils.IsQstCodeSonderfall(korrektur.QSTCode))
            {
                return new TaxAtSourceCategory
                {
                    CategoryPredefined = TypeConverters.ConvertCategoryPredefined(korrektur.QSTCode),
                };
            }
            else
            {
                return new TaxAtSourceCategory
                {
                    TaxAtSourceCode = korrektur.QSTCode,
                };
            }
        }

        /// <summary>
        /// Mirrors GetTaxAtSourceCategoryNew but reads QSTCodeOld, so the old side reports the code
        /// from before the correction.
        /// </summary>
        private TaxAtSourceCategory GetTaxAtSourceCategoryOld(sal_mitarbQstCodeHist hist, sal_mitarbQstKorr korrektur)
        {
            if (korrektur is null)
            {
                return null;
            }
            if (Utils.IsQstCodeSonderfall(korrektur.QSTCodeOld))
            {
                return new TaxAtSourceCategory
                {
                    CategoryPredefined = TypeConverters.ConvertCategoryPredefined(korrektur.QSTCodeOld),
                };
            }
            else
            {
                return new TaxAtSourceCategory
                {
                    TaxAtSourceCode = korrektur.QSTCodeOld,
                };
            }
        }

        private TaxAtSourceCorrection CreateTaxAtSourceCorrection(sal_mitarbQstELM mutation)
        {
            // SingleOrDefault throws if the history holds more than one entry for the affected
            // payroll run.
            var hist = _qstData.CodeHistory.SingleOrDefault(x => x.fk_lohnlauf.key_Lohnlauf == _correction.fk_betrifftlohnlauf.key_Lohnlauf);
            TaxAtSourceCorrection t;
            // The delta is the sum of the old and new amounts; for example, QSTAbzugOld 120.00 and
            // QSTAbzugNew -100.00 give korrFst 20.00, which the new side reports after ChangeSign.
            double korrFst = _correction.QSTAbzugOld + _correction.QSTAbzugNew;
            double korrLst = _correction.QSTLohnOld + _correction.QSTLohnNew;
            // Stays null, so the new side carries no declaration category, unless the canton data
            // flags corrections.
            DeclarationCategory cat = null;
            if (_qstKtData.HasCorrectionsNoKstvTllCurrentLL)
            {
                cat = _declarationCategoryFunction(_qstKtData);
            }

            // The property pattern is false for a null mutation, so having no matching record
            // falls through to the last branch. Reason 17 reports only the old side: the new tax
            // and earnings are written as 0.00, while the old deduction and the sign-changed old
            // earnings are reported.
            if (mutation is { Grund: 17 })
            {
                // Month is the affected run's settlement date formatted as year-dash-month, not
                // the reporting month. The three-section format with invariant culture renders
                // zero as 0.00 with a period separator.
                t = new TaxAtSourceCorrection
                {
                    Month = $"{_correction.fk_betrifftlohnlauf.abrechnungsdatum:yyyy-MM}",
                    New = new TaxAtSourceCorrectionNew
                    {
                        TaxAtSourceCategory = GetTaxAtSourceCategoryNew(hist, _correction),
                        TaxAtSource = 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture), //nur diese Lohnperiode             
                        TaxableEarning = 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture), //nur diese Lohnperiode  LStLs 
                        DeclarationCategory = cat
                    },
                    Old = new TaxAtSourceCorrectionOld
                    {
                        TaxAtSourceCategory = GetTaxAtSourceCategoryOld(hist, _correction),
                        TaxAtSource = Utils.FormatZeroIfNull(_correction.QSTAbzugOld), // nur diese Lohnperiode       
                        TaxableEarning = Utils.FormatZeroIfNull(_correction.QSTLohnOld.ChangeSign()) // nur diese Lohnperiode   LStLs
                    }
                };
            }
            else if (mutation is { Grund: 2 })
            {
                // Reason 2 reports only the new side with the combined delta and zeros both old
                // amounts; both category fields are still filled from the correction's codes.
                t = new TaxAtSourceCorrection
                {
                    Month = $"{_correction.fk_betrifftlohnlauf.abrechnungsdatum:yyyy-MM}",
                    New = new TaxAtSourceCorrectionNew
                    {
                        TaxAtSourceCategory = GetTaxAtSourceCategoryNew(hist, _correction),
                        TaxAtSource = Utils.FormatZeroIfNull(korrFst.ChangeSign()), //nur diese Lohnperiode             
                        TaxableEarning = Utils.FormatZeroIfNull(korrLst), //nur diese Lohnperiode  LStLs 
                        DeclarationCategory = cat
                    },
                    Old = new TaxAtSourceCorrectionOld
                    {
                        TaxAtSourceCategory = GetTaxAtSourceCategoryOld(hist, _correction),
                        TaxAtSource = 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture), // nur diese Lohnperiode         
                        TaxableEarning = 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture) // nur diese Lohnperiode    LStLs
                    }
                };
            }
            else
            {
                // Without a qualifying change record, both sides carry amounts: the new side the
                // combined delta, and the old side the original values as in the reason 17 branch.
                t = new TaxAtSourceCorrection
                {
                    Month = $"{_correction.fk_betrifftlohnlauf.abrechnungsdatum:yyyy-MM}",
                    New = new TaxAtSourceCorrectionNew
                    {
                        TaxAtSourceCategory = GetTaxAtSourceCategoryNew(hist, _correction),
                        TaxAtSource = Utils.FormatZeroIfNull(korrFst.ChangeSign()), //nur diese Lohnperiode             
                        TaxableEarning = Utils.FormatZeroIfNull(korrLst), //nur diese Lohnperiode  LStLs 
                        DeclarationCategory = cat
                    },
                    Old = new TaxAtSourceCorrectionOld
                    {
                        TaxAtSourceCategory = GetTaxAtSourceCategoryOld(hist, _correction),
                        TaxAtSource = Utils.FormatZeroIfNull(_correction.QSTAbzugOld), // nur diese Lohnperiode       
                        TaxableEarning = Utils.FormatZeroIfNull(_correction.QSTLohnOld.ChangeSign()) // nur diese Lohnperiode   LStLs
                    }
                };
            }

            // Every branch assigns t, so the result is never left unset here.
            Logger.Debug($"TaxAtSourceCorrection for {_qstKtData.Mitarbeiter} built");
            return t;
        }
    }
}
