/*
 * Provides the keyword functions that payroll formulas can call. PureFunctions returns a list of
 * keyword names, most of them bound to parameterless delegates. Functions maps keyword names to
 * delegates whose signatures fix each keyword's argument count and types. Most delegates read from
 * the Loer stored statically by SetLoer, passing the lookup as a lambda through one of five typed
 * wrappers. In syntax-check mode a wrapper returns a fixed placeholder; otherwise it logs and
 * rethrows any exception. The withholding-tax keywords read the QST model entry for the pay date
 * from Lohnlauf, and VONMONAT and BISMONAT return the static month range.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Commons;
using Commons.Service;
using NLog;
using MIVORIO.BIZ.Qst2021;
using MIVORIO.BIZ.Qst2021.API;
using Extensions = Commons.Extensions;

namespace MIVORIO.BIZ.Parser
{
    /// <summary>
    /// Summary description for Formulas.
    /// </summary>
    public class PayrollFormulas
    {
        /// <summary>
        /// Shared by all keyword delegates; errors are logged here before being rethrown to the
        /// formula evaluator.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every PayrollFormulas instance reads the Loer last passed to SetLoer; all
        /// keyword delegates dereference it, including the syntax-only check, so it must be set
        /// before any formula is evaluated.
        /// </summary>
        private static Loer _loer;
        /// <summary>
        /// Static month range used by VONMONAT and BISMONAT; it defaults to the whole year, 1 to
        /// 12, and is shared across all instances.
        /// </summary>
        private static int _vonmonat = 1;
        /// <summary>
        /// The setters store any int and the keywords return it unchanged. Nothing here checks that
        /// the range lies within 1 to 12 or that the from-month does not exceed the to-month.
        /// </summary>
        private static int _bismonat = 12;

        /// <summary>
        /// Damit die Formeln in der Lage sind Daten von Loer zu laden, muss Loer hier gesetzt
        /// sein, bevors mit den Formeln weitergeht.
        /// </summary>
        /// <param name="loer">Loer</param>
        public void SetLoer(Loer loer)
        {
            // Overwrites the static field, so setting a new Loer affects every instance and every
            // delegate already handed out by Functions().
            _loer = loer;
        }

        /// <summary>
        /// Von-Monat setzen.
        /// </summary>
        public static int VonMonat
        {
            // Write-only; formulas read the value through the VONMONAT keyword.
            set { _vonmonat = value; }
        }

        /// <summary>
        /// Bis-Monat setzen.
        /// </summary>
        public static int BisMonat
        {
            // Write-only; formulas read the value through the BISMONAT keyword.
            set { _bismonat = value; }
        }


        /// <summary>
        /// Gibt die Funktionen an die punkte funktionieren ( die eine gewisse Aktivität bedeutet)
        ///</summary>
        public List<string> PureFunctions()
        {
            // Keywords in this list are called without parentheses in a formula. Some names here,
            // such as GRATI or LOHANSA, also appear in Functions(); MEINHEIT, MANSATZ and MBETRAG
            // resolve to the same delegates as EINHEIT, ANSATZ and BETRAG.
            return new List<string>
                       {
                           /*keine  Parameter */ "BR_F",
                           "BR_M",
                           "KOORDBVG",
                           "D_P",
                           "D_S",
                           "RESD_P",
                           "RESD_S",
                           "QSPFLICHT",
                           "QSM",
                           "N_F",
                           "N_M",
                           "KOORDBVG2",
                           "BVGBASIS",
                           "BVGBASIS2",
                           "F_ZUS",
                           "RESN",
                           "RESH",
                           "SJL",
                           "ALV2ABZUG",
                           "VONMONAT",
                           "BISMONAT",
                           "LOHANSA",
                           "SUVABZUG",
                           "ALVABZUG",
                           "ALVABZUG2",
                           "F_SUVAMAXJAHR",
                           "F_SUVA",
                           "F_AHVFREI",
                           "F_AHV",
                           "F_ALVMAXJAHR",
                           "F_ALVMAXJAHR2",
                           "F_ALV",
                           "F_ALV2",
                           "GRATI",
                           "MANN",
                           //Ein Wichtigere Parameter  sind vorhanden
                           "DJ_P",
                           "DJ_S",
                           "STELLENPENSUM",
                           "HAUPTSTELLE",
                           "ALTER",
                           "ALTER1",
                           "STDANSATZ",
                           "SOLLSTD",
                           "SPESEN",
                           "TEILZEIT",
                           "AKONTO",
                           "FAMZUL",
                           "PKNACHZLG",
                           "FUNKZUL",
                           "PK",
                           "KK",
                           "QUELL",
                           "BVG",
                           "NEBENERWERB",
                           "EINHEIT",
                           "MEINHEIT",
                           "ANSATZ",
                           "MANSATZ",
                           "BETRAG",
                           "MBETRAG",
                           "E",
                           "A",
                           "B",
                           "ANZMT_P",
                           "ANZMT_S",
                           "ANZBERMT_P",
                           "ANZBERMT_S",
                           "PKLOHN_MONAT",
                           "PKLOHN_JAHR",
                           "DYNPK_AG",
                           "DYNPK_AN",
                           // Paramether us LL-Lohnart
                           "UVGZABZUG2",
                           "KTGABZUG2",
                           "DIENSTJAHRE",
                           "UEBSTD",
                           "FERIENGU",
            
                           
                           "QSTKORREKTUR",

                           "GFLOHN",

                           // 2021
                           "IS_PENSIONED"
                       };
        }


        /// <summary>
        /// Gibt die Funktionen an die Punktefunktionieren ( wo eine gewisse aktivität bedeutet)
        ///</summary>
        public Dictionary<string, object> Functions()
        {
            // Maps each formula keyword to a delegate whose signature fixes the argument count and
            // types. Several keywords share one delegate: ITABNUM uses ITAB, F_S uses F_P, and the
            // M-prefixed variants use the unprefixed ones. A new instance is built on every call.
            return new Dictionary<string, object>
                       {
                           // Diese Funktionen gehören noch zur normalen Auswertung
                           {"REST_P", new Func<int, string>(REST_P)},
                           {"REST_S", new Func<int, string>(REST_S)},
                           {"T_P", new Func<int, string>(T_P)},
                           {"T_S", new Func<int, string>(T_S)},
                           {"BR_P", new Func<int, string>(BR_P)},
                           {"BR_S", new Func<int, string>(BR_S)},
                           {"BR_F", new Func<string>(BR_F)},
                           {"BR_M", new Func<string>(BR_M)},
                           {"LOHANSA", new Func<double>(LOHANSA)},
                           {"SUVABZUG", new Func<double>(SUVABZUG)},
                           {"ALVABZUG", new Func<double>(ALVABZUG)},
                           {"ALVABZUG2", new Func<double>(ALVABZUG2)},
                           {"F_SUVAMAXJAHR", new Func<double>(F_SUVAMAXJAHR)},
                           {"F_SUVA", new Func<double>(F_SUVA)},
                           {"F_AHVFREI", new Func<double>(F_AHVFREI)},
                           {"F_AHV", new Func<double>(F_AHV)},
                           {"F_ALVMAXJAHR", new Func<double>(F_ALVMAXJAHR)},
                           {"F_ALVMAXJAHR2", new Func<double>(F_ALVMAXJAHR2)},
                           {"F_ALV", new Func<double>(F_ALV)},
                           {"F_ALV2", new Func<double>(F_ALV2)},
                           {"GRATI", new Func<double>(GRATI)},
                           {"MANN", new Func<bool>(MANN)},
                           {"PNETTO", new Func<int, bool>(PNETTO)},
                           {"DJ_P", new Func<int>(DJ_P)},
                           {"DJ_S", new Func<int>(DJ_S)},
                           {"DMT_P", new Func<int, int>(DMT_P)},
                           {"DMT_S", new Func<int, int>(DMT_S)},
                           {"STELLENPENSUM", new Func<double>(STELLENPENSUM)},
                           {"HAUPTSTELLE", new Func<double>(HAUPTSTELLE)},
                           {"ALTER", new Func<int?, int>(ALTER)},
                           {"ALTER1", new Func<int>(ALTER1)},
                           {"STDANSATZ", new Func<double>(STDANSATZ)},
                           {"SOLLSTD", new Func<double>(SOLLSTD)},
                           {"SPESEN", new Func<double>(SPESEN)},
                           {"TEILZEIT", new Func<double>(TEILZEIT)},
                           {"AKONTO", new Func<double>(AKONTO)},
                           {"FAMZUL", new Func<double>(FAMZUL)},
                           {"PKNACHZLG", new Func<double>(PKNACHZLG)},
                           {"FUNKZUL", new Func<double>(FUNKZUL)},
                           {"PK", new Func<double>(PK)},
                           {"KK", new Func<double>(KK)},
                           {"QUELL", new Func<double>(QUELL)},
                           {"BVG", new Func<double>(BVG)},
                           {"NEBENERWERB", new Func<double>(NEBENERWERB)},
                           {"EINHEIT", new Func<double>(EINHEIT)},
                           {"MEINHEIT", new Func<double>(EINHEIT)},
                           {"ANSATZ", new Func<double>(ANSATZ)},
                           {"MANSATZ", new Func<double>(ANSATZ)},
                           {"BETRAG", new Func<double>(BETRAG)},
                           {"MBETRAG", new Func<double>(BETRAG)},
                           {"E", new Func<double>(E)},
                           {"A", new Func<double>(A)},
                           {"B", new Func<double>(B)},
                           {"ANZMT_P", new Func<int>(ANZMT_P)},
                           {"ANZMT_S", new Func<int>(ANZMT_S)},
                           {"ANZBERMT_P", new Func<int>(ANZBERMT_P)},
                           {"ANZBERMT_S", new Func<int>(ANZBERMT_S)},
                           {"KOORDBVG", new Func<int>(KOORDBVG)},
                           {"LC_P", new Func<int, int>(LC_P)},
                           {"LC_S", new Func<int, int>(LC_S)},
                           {"D_P", new Func<string>(D_P)},
                           {"D_S", new Func<string>(D_S)},
                           {"DATUM", new Func<int?, DateTime?>(DATUM)},
                           {"RESD_P", new Func<int?, DateTime?>(RESD_P)},
                           {"RESD_S", new Func<int?, DateTime?>(RESD_S)},
                           {"ANZTG_P", new Func<int, int, double>(ANZTG_P)},
                           {"ANZTG_S", new Func<int, double>(ANZTG_S)},
                           {"F_P", new Func<int, int>(F_P)},
                           {"F_S", new Func<int, int>(F_P)},
                           // Tabelle Spesen, LOGA_Tabellen usw.
                           {"ITAB", new Func<string, int, string, string, double>(ITAB)},
                           {"ITABNUM", new Func<string, int, string, string, double>(ITAB)},
                           {"ITABVON", new Func<string, string, double>(ITABVON)},
                           {"ITABBIS", new Func<string, string, double>(ITABBIS)},
                           {"ITABVAL", new Func<string, string, double>(ITABVAL)},
                           {"BVGTAB", new Func<string, int, int, double>(BVGTAB)},
                           {"MB_SV", new Func<string, int, double>(MB_SV)},
                           {"MB_ZUS", new Func<int, double>(MB_ZUS)},
                           {"A_P", new Func<int, double>(A_P)},
                           {"A_S", new Func<int, double>(A_S)},
                           {"E_P", new Func<int, double>(E_P)},
                           {"E_S", new Func<int, double>(E_S)},
                           {"B_P", new Func<int, double>(B_P)},
                           {"B_S", new Func<int, double>(B_S)},
                           {"E_PV", new Func<int, double>(E_PV)},
                           {"A_PV", new Func<int, double>(A_PV)},
                           {"B_PV", new Func<int, double>(B_PV)},
                           {"ANZKINDER", new Func<int, string, double>(ANZKINDER)},
                           {"BETKINDER", new Func<int, int, string, double>(BETKINDER)},
                           {"ANZAUSBILD", new Func<int, string, double>(ANZAUSBILD)},
                           {"BETAUSBILD", new Func<int, int, string, double>(BETAUSBILD)},
                           {"QS", new Func<int, string, double>(QS)},
                           {"QSPFLICHT", new Func<int>(QSPFLICHT)},
                           {"QSKANTON", new Func<double>(QSKANTON)},
                           {"QSM", new Func<int>(QSM)},
                           // Sehr seltsame Funktionen
                           {"JLOHN_P", new Func<int, int?, double>(JLOHN_P)},
                           {"JLOHN_S", new Func<int, double>(JLOHN_S)},
                           {"JL_P", new Func<int, int, int, int?, double>(JL_P)},
                           {"JL_S", new Func<int, int, int, int?, double>(JL_S)},
                           {"JL_SE", new Func<int, int, int, double>(JL_SE)},
                           {"VJL_P", new Func<int, int, int, double>(VJL_P)},
                           {"VJL_S", new Func<int, int, int, double>(VJL_S)},
                           {"XJL_P", new Func<int, int, int, double>(XJL_P)},
                           {"XJL_S", new Func<int, int, int, double>(XJL_S)},
                           {"VJLOHN_P", new Func<int, double>(VJLOHN_P)},
                           {"VJLOHN_S", new Func<int, double>(VJLOHN_S)},
                           {"XJLOHN_P", new Func<int, int?, double>(XJLOHN_P)},
                           {"XJLOHN_S", new Func<int, double>(XJLOHN_S)},
                           {"RESN_P", new Func<int, double>(RESN_P)},
                           {"RESN_S", new Func<int, double>(RESN_S)},
                           {"RESH_P", new Func<int, double>(RESH_P)},
                           {"RESH_S", new Func<int, double>(RESH_S)},
                           {"SALAER", new Func<int, double>(SALAER)},
                           {"N_P", new Func<int, double>(N_P)},
                           {"N_S", new Func<int, double>(N_S)},
                           {"N_F", new Func<int>(N_F)},
                           {"N_M", new Func<int>(N_M)},
                           {"KOORDBVG2", new Func<int>(KOORDBVG2)},
                           {"BVGBASIS", new Func<int>(BVGBASIS)},
                           {"BVGBASIS2", new Func<int>(BVGBASIS2)},
                           {"BVGPROZ", new Func<double, double>(BVGPROZ)},
                           {"RESLCODE", new Func<int, int, bool>(RESLCODE)},
                           {"AUFRUNDEN", new Func<double, double, double>(AUFRUNDEN)},
                           {"ABRUNDEN", new Func<double, double, double>(ABRUNDEN)},
                           {"KFMRUNDEN", new Func<double, double?, double>(KFMRUNDEN)},
                           {"RUNDEN", new Func<double, double?, double>(RUNDEN)},
                           {"ANZKINDERVON", new Func<int, int, double>(ANZKINDERVON)},
                           {"VONMONAT", new Func<int>(VONMONAT)},
                           {"BISMONAT", new Func<int>(BISMONAT)},
                           {"PKLOHN_MONAT", new Func<double>(PKLOHN_MONAT)},
                           {"PKLOHN_JAHR", new Func<double>(PKLOHN_JAHR)},
                           {"DURCHSSCHN_LOHN", new Func<int, double>(DURCHSSCHN_LOHN)},
                           {"DYNPK_AG", new Func<double>(DYNPK_AG)},
                           {"DYNPK_AN", new Func<double>(DYNPK_AN)},
                           // Empfohlene gesetzliche Mindestbeiträge für die Finanzierung der Arbeitslosenversicherung. 
                           {"F_ZUS", new Func<int>(F_ZUS)},
                           {"SA", new Func<int, double>(SA)},
                           {"SE", new Func<int, double>(SE)},
                           {"SB", new Func<int, double>(SB)},

                           {"RESN", new Func<int>(RESN)},
                           {"RESH", new Func<int>(RESH)},

                           {"SJL", new Func<int>(SJL)},

                           {"UVGZABZUG1", new Func<string, int?, double>(UVGZABZUG1)},
                           {"KTGABZUG1", new Func<string, int?, double>(KTGABZUG1)},
                           {"ALV2ABZUG", new Func<int>(ALV2ABZUG)},

                           // neue Funktionen
                           {"KTGABZUG2", new Func<double>(KTGABZUG2)},
                           {"UVGZABZUG2", new Func<double>(UVGZABZUG2)},
                           {"DIENSTJAHRE", new Func<int>(DIENSTJAHRE)},
                           {"UEBSTD", new Func<double>(UEBSTD)},
                           {"FERIENGU", new Func<double>(FERIENGU)},

                           // Dynamische Tabelle
                           {"DYNTAB", new Func<string, int, int, double>(DYNTAB)},
                           {"FAKBEITRAG", new Func<int, double>(FAKBEITRAG)},

                           //Qst2021
                           {"QSTKORREKTUR", new Func<double>(QSTKORREKTUR)},
                           {"QSTSTORNO", new Func<double>(QSTSTORNO)},
                           { "SVTAGE", new Func<int>(SVTAGE) },
                           { "QUELLENSTEUER", new Func<double>(QUELLENSTEUER) },


                           {"ANSTELLUNGPROZENT", new Func<double>(ANSTELLUNGPROZENT)},
                           {"QSTSB_MONAT", new Func<double>(QSTSB_MONAT)},
                           {"QSTSB_JAHR", new Func<double>(QSTSB_JAHR)},
                           {"JAHRESMODELL", new Func<int>(JAHRESMODELL)},
                           {"MONATSMODELL", new Func<int>(MONATSMODELL)},
                           {"QSTBASISLOHN", new Func<double>(QSTBASISLOHN)},
                           {"QSTSBLOHN_APERIODISCH", new Func<double>(QSTSBLOHN_APERIODISCH)},
                           {"QSTSBLOHN_PERIODISCH", new Func<double>(QSTSBLOHN_PERIODISCH)},
                           {"QSTABZUG_PROZENT", new Func<double>(QSTABZUG_PROZENT)},
                           {"QSTABZUG_SFR", new Func<int>(QSTABZUG_SFR)},
                           {"QSTAUSGLEICH", new Func<double>(QSTAUSGLEICH)},
                           {"QSTLOHN", new Func<double>(QSTLOHN)},
                           {"QSTSBLOHN", new Func<double>(QSTSBLOHN)},
                           {"ANDERE_BESCH", new Func<int>(ANDERE_BESCH)},
                           {"BESCHGRAD_ANDERE", new Func<double>(BESCHGRAD_ANDERE)},
                           {"BESCHGRAD", new Func<double>(BESCHGRAD)},
                           {"BESCHGRADTOT", new Func<double>(BESCHGRADTOT)},
                           {"QST_ANSATZ_PERC", new Func<double>(QST_ANSATZ_PERC)},
                           {"QST_ANSATZ_SFR", new Func<double>(QST_ANSATZ_SFR)},
                           {"QST_TAGE", new Func<int>(QST_TAGE)},
                           {"QST_ARBEITSTAGE_EFF", new Func<double>(QST_ARBEITSTAGE_EFF)},
                           {"QST_ARBEITSTAGE_EFF_KUM", new Func<double>(QST_ARBEITSTAGE_EFF_KUM)},
                           {"QST_ARBEITSTAGE_CH", new Func<int>(QST_ARBEITSTAGE_CH)},
                           {"QST_ARBEITSTAGE_CH_KUM", new Func<double>(QST_ARBEITSTAGE_CH_KUM)},
                           {"QST_SB_LOHN_PER_KUM", new Func<double>(QST_SB_LOHN_PER_KUM)},
                           {"QST_SB_LOHN_APER_KUM", new Func<double>(QST_SB_LOHN_APER_KUM)},
                           {"QST_LOHN_KUM_PER_CODE", new Func<string, double>(QST_LOHN_KUM_PER_CODE)},
                           {"QST_SV_TAGE_KUM", new Func<int>(QST_SV_TAGE_KUM)},
                           {"QST_TAGE_KUM", new Func<int>(QST_TAGE_KUM)},
                           {"ANZBERKIZU", new Func<double>(ANZBERKIZU)},
                           {"ANZBERAUZU", new Func<double>(ANZBERAUZU)},
                           {"NACHZ_NACH_AUSTRITT_KORR", new Func<int>(NACHZ_NACH_AUSTRITT_KORR)},
                           {"QST_BETRAG_AUSTRITT", new Func<double>(QST_BETRAG_AUSTRITT)},
                           {"VOR_QST_BEITRAG_GUTSCHREIBEN", new Func<bool>(VOR_QST_BEITRAG_GUTSCHREIBEN)},
                           {"VOR_QST_BEITRAG", new Func<double>(VOR_QST_BEITRAG)},
                           {"QST_INKASSO", new Func<double>(QST_INKASSO)},
                           {"QST_KOMMISSION", new Func<double>(QST_KOMMISSION)},
                           {"GFLOHN", new Func<double>(GFLOHN)},

                           // 2021
                           {"IS_PENSIONED", new Func<int>(IS_PENSIONED)}
                       };
        }


        /// <summary>
        /// Holt ein DFELD
        /// </summary>
        private static readonly Func<int, string, double> DFeld = delegate (int i, string func)
        {
            // Reads a numeric field from Loer with the second flag false, through the double
            // wrapper, so syntax mode yields 1.0 for every DFeld-based keyword. DFeld is a static
            // field declared before BasisFormulaDouble. This works because the wrapper is only
            // read when DFeld is invoked, after all static initializers have run in textual order.
            return PayrollFormulas.BasisFormulaDouble("DFeld", () => _loer.GetDFeld(i, false));
        };

        /// <summary>
        /// Date wrapper, one of five wrappers, one per result type, that most keywords route their
        /// Loer access through as a lambda. The lambda runs only after the syntax check, so in
        /// syntax mode Loer's data methods are not called at all.
        /// </summary>
        private static readonly Func<string, Func<DateTime?>, DateTime?> BasisFormulaDateTime =
           delegate (string name, Func<DateTime?> func)
           {
               // In syntax-check mode formulas are only parsed, so the current time stands in for
               // any date field and Loer is not queried.
               if (_loer.SyntaxOnly)
                   return DateTime.Now;
               // The name argument only labels the log entry; whatever the lambda returns, null
               // included, is handed back unchanged.
               try
               {
                   // Any exception is logged with the keyword name and rethrown unchanged, so the
                   // caller still sees the original failure and stack.
                   return func();
               }
               catch (Exception exception)
               {
                   // The message is built by concatenation, not interpolation, so the dollar sign
                   // is a literal character. For keyword DATUM and message X the text reads
                   // "Fehler Functions.DATUM: $X".
                   Logger.Error(exception, "Fehler Functions." + name + ": $" + exception.Message);
                   // The wrapper provides no fallback value on error; what happens after a failing
                   // keyword is left to the evaluator that invoked the delegate.
                   throw;
               }
           };

        /// <summary>
        /// String counterpart of the date wrapper, used by REST_P, REST_S, T_P, T_S, BR_P and BR_S.
        /// If SetLoer was never called, the SyntaxOnly check dereferences a null _loer before the
        /// try block, so that NullReferenceException is not logged; this holds for all five
        /// wrappers.
        /// </summary>
        private static readonly Func<string, Func<string>, string> BasisFormulaString =
            delegate (string name, Func<string> func)
            {
                // In syntax-check mode string keywords yield an empty string and never touch Loer
                // data.
                if (_loer.SyntaxOnly)
                    return string.Empty;
                try
                {
                    // A null string returned by Loer passes through as is; only syntax mode
                    // substitutes string.Empty.
                    return func();
                }
                catch (Exception exception)
                {
                    // Same log format as the other wrappers, so log searches by keyword name work
                    // across all result types.
                    Logger.Error(exception, "Fehler Functions." + name + ": $" + exception.Message);
                    throw;
                }
            };

        /// <summary>
        /// Boolean wrapper used by the four boolean keywords MANN, PNETTO, RESLCODE and
        /// VOR_QST_BEITRAG_GUTSCHREIBEN.
        /// </summary>
        private static readonly Func<string, Func<bool>, bool> BasisFormulaBool =
            delegate (string name, Func<bool> func)
            {
                // In syntax-check mode boolean keywords always yield true, so both branches of a
                // formula condition are not exercised.
                if (_loer.SyntaxOnly)
                    return true;

                try
                {
                    // The lambda runs synchronously inside the try, so exceptions from any Loer
                    // call it makes are caught by this handler.
                    return func();
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "Fehler Functions." + name + ": $" + exception.Message);
                    throw;
                }
            };

        /// <summary>
        /// Double wrapper, the most widely used one. DFeld, the table lookups, the annual wage
        /// aggregates, the rounding keywords and most QST model keywords return through it, so 1.0
        /// is what most numeric keywords yield while only parsing.
        /// </summary>
        private static readonly Func<string, Func<double>, double> BasisFormulaDouble =
            delegate (string name, Func<double> func)
            {
                // In syntax-check mode numeric keywords yield 1.0 rather than 0, so divisions in a
                // formula do not fail while checking syntax.
                if (_loer.SyntaxOnly)
                    return 1.0;

                try
                {
                    // Values from Loer such as NaN or infinity are passed on without range checks.
                    return func();
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "Fehler Functions." + name + ": $" + exception.Message);
                    throw;
                }
            };

        /// <summary>
        /// Integer wrapper for counts, codes and 1/0 flags. Flags computed with a conditional, such
        /// as JAHRESMODELL or ANDERE_BESCH, still yield 1 in syntax mode rather than their 0
        /// branch.
        /// </summary>
        private static readonly Func<string, Func<int>, int> BasisFormulaInt =
            delegate (string name, Func<int> func)
            {
                // In syntax-check mode integer keywords yield 1 for the same reason as the double
                // variant.
                if (_loer.SyntaxOnly)
                    return 1;

                // Entered only outside syntax mode; the keyword name is needed below solely for
                // the log text.
                try
                {
                    return func();
                }
                catch (Exception exception)
                {
                    // Logged at error level with the exception attached, so the stack of the Loer
                    // failure is recorded before it propagates.
                    Logger.Error(exception, "Fehler Functions." + name + ": $" + exception.Message);
                    throw;
                }
            };

        // Implementation der Funktion

        // Frage: BR_F / Q-Steuer mit 2 Kinder der Frau
        private readonly Func<string> BR_F = delegate { return string.Empty; };

        // Frage: Wieviele Kinder von der Mann
        private readonly Func<string> BR_M = delegate { return string.Empty; };

        // Frage: KoordBVG?
        private readonly Func<int> KOORDBVG = delegate { return 0; };

        // Frage: D_P
        private readonly Func<string> D_P = delegate { return string.Empty; };

        // Frage: D_S
        private readonly Func<string> D_S = delegate { return string.Empty; };

        /// <summary>
        /// Constant, not read from Loer, and unlike the wrapped keywords it returns 1 in
        /// syntax-check mode and in normal runs alike.
        /// </summary>
        private readonly Func<int> QSPFLICHT = delegate { return 1; };

        /// <summary>
        /// Quelle Steuertyp.
        /// </summary>
        private readonly Func<int> QSM = delegate { return 1; };

        // Frage: N_F
        private readonly Func<int> N_F = delegate { return 0; };

        // Frage: N_M
        private readonly Func<int> N_M = delegate { return 0; };

        // Frage: KoordBVG2?
        private readonly Func<int> KOORDBVG2 = delegate { return 0; };

        // Frage: BVGBasis?
        private readonly Func<int> BVGBASIS = delegate { return 0; };

        // Frage: BVGBasis2?
        private readonly Func<int> BVGBASIS2 = delegate { return 0; };

        // Empfohlene gesetzliche Mindestbeiträge für die Finanzierung der Arbeitslosenversicherung. 
        private readonly Func<int> F_ZUS = delegate { return 0; };

        /// <summary>
        /// Constant 0 regardless of Loer or syntax mode. The parameterless RESN keyword maps here,
        /// while RESN_P and RESN_S take a field number and read Loer.
        /// </summary>
        private readonly Func<int> RESN = delegate { return 0; };

        /// <summary>
        /// Constant 0; the numbered RESH_P and RESH_S keywords are the ones that query Loer for
        /// this kind of field.
        /// </summary>
        private readonly Func<int> RESH = delegate { return 0; };

        /// <summary>
        /// Constant 0 with no Loer lookup, so formulas that use SJL get 0 in every run and in
        /// syntax mode alike.
        /// </summary>
        private readonly Func<int> SJL = delegate { return 0; };

        /// <summary>
        /// Constant 0. Unlike ALVABZUG2, which calls Loer.AlvAbzug2, this keyword reads nothing.
        /// </summary>
        private readonly Func<int> ALV2ABZUG = delegate { return 0; };

        /// <summary>
        /// Fixed 0 that bypasses BasisFormulaDouble, so it stays 0 in syntax mode, where wrapped
        /// numeric keywords return 1.0; the same holds for the other F_ constants below.
        /// </summary>
        private readonly Func<double> F_SUVAMAXJAHR = delegate { return 0; };

        /// <summary>
        /// Fixed 0 double with no Loer access, listed in PureFunctions so it can appear without
        /// arguments.
        /// </summary>
        private readonly Func<double> F_SUVA = delegate { return 0; };

        /// <summary>
        /// Fixed 0; any formula term multiplied by F_AHVFREI evaluates to 0.
        /// </summary>
        private readonly Func<double> F_AHVFREI = delegate { return 0; };

        /// <summary>
        /// Fixed 0 double, independent of the employee or pay period.
        /// </summary>
        private readonly Func<double> F_AHV = delegate { return 0; };

        /// <summary>
        /// Fixed 0; the ALV annual maximum is not read from Loer here.
        /// </summary>
        private readonly Func<double> F_ALVMAXJAHR = delegate { return 0; };

        /// <summary>
        /// Fixed 0, identical in value to F_ALVMAXJAHR.
        /// </summary>
        private readonly Func<double> F_ALVMAXJAHR2 = delegate { return 0; };

        /// <summary>
        /// Fixed 0 double, like the other F_ constants.
        /// </summary>
        private readonly Func<double> F_ALV = delegate { return 0; };

        /// <summary>
        /// Fixed 0 double; F_ALV and F_ALV2 always agree.
        /// </summary>
        private readonly Func<double> F_ALV2 = delegate { return 0; };

        /// <summary>
        /// Constant 0. QSKANTON is registered in Functions() but does not appear in
        /// PureFunctions().
        /// </summary>
        private readonly Func<double> QSKANTON = delegate { return 0; };
        /// <summary>
        /// Not wrapped in BasisFormulaInt, so it calls Loer even in syntax-check mode and any
        /// exception is not logged here.
        /// </summary>
        private readonly Func<int> IS_PENSIONED = delegate { return _loer.Rentner(false) ? 1 : 0; };
        /// <summary>
        /// Von-Monat.
        /// </summary>
        private readonly Func<int> VONMONAT = () => _vonmonat;

        /// <summary>
        /// Bis-Monat.
        /// </summary>
        private readonly Func<int> BISMONAT = () => _bismonat;

        /// <summary>
        /// Datum
        /// </summary>
        private readonly Func<int?, DateTime?> DATUM = delegate (int? i)
        {
            // A missing argument yields null, while a field that Loer reports as DateTime.MinValue
            // yields the fixed sentinel date built below. The two cases stay distinguishable for
            // formulas.
            return PayrollFormulas.BasisFormulaDateTime("DATUM", () =>
            {
                // A missing field number gives null instead of a date.
                if (!i.HasValue)
                    return null;

                // In syntax mode this lambda never runs, so DATUM returns the wrapper's
                // DateTime.Now rather than the sentinel or null.
                var result = _loer.GetDateFeld(i.Value);
                // DateTime.MinValue from Loer is mapped to 1 January 1900, so formulas comparing
                // dates get a usable sentinel instead of year 1.
                return result == DateTime.MinValue ? new DateTime(1900, 1, 1) : result;
            });
        };

        /// <summary>
        /// RESD_P
        /// </summary>
        private readonly Func<int?, DateTime?> RESD_P = delegate (int? i)
        {
            // A missing field number gives null; true and false select the _P and _S variant of
            // the same Loer lookup, a pattern used throughout this class.
            return PayrollFormulas.BasisFormulaDateTime("RESD_P", () => !i.HasValue ? (DateTime?)null : _loer.GetResDFeld(i.Value, true));
        };

        /// <summary>
        /// RESD_S
        /// </summary>
        private readonly Func<int?, DateTime?> RESD_S = delegate (int? i)
        {
            // Mirror of RESD_P with the flag false. Syntax mode returns DateTime.Now even when no
            // field number is given, because the wrapper checks SyntaxOnly before the null test
            // runs.
            return PayrollFormulas.BasisFormulaDateTime("RESD_S", () => !i.HasValue ? (DateTime?)null : _loer.GetResDFeld(i.Value, false));
        };


        /// <summary>
        /// REST_P
        /// </summary>
        private readonly Func<int, string> REST_P = delegate (int i)
        {
            // Text result field by number, with the true flag selecting the _P variant. In syntax
            // mode the empty string is returned without calling GetResTFeld.
            return PayrollFormulas.BasisFormulaString("REST_P", () => _loer.GetResTFeld(i, true));
        };

        /// <summary>
        /// REST_S
        /// </summary>
        private readonly Func<int, string> REST_S = delegate (int i)
        {
            // Same lookup as REST_P with the flag false.
            return PayrollFormulas.BasisFormulaString("REST_S", () => _loer.GetResTFeld(i, false));
        };

        /// <summary>
        /// T_P
        /// </summary>
        private readonly Func<int, string> T_P = delegate (int i)
        {
            // Text field by number through TransT, which takes the P/S choice as a flag. BR_P and
            // BR_S instead call two separate Loer methods.
            return PayrollFormulas.BasisFormulaString("T_P", () => _loer.TransT(i, true));
        };

        /// <summary>
        /// T_S
        /// </summary>
        private readonly Func<int, string> T_S = delegate (int i)
        {
            // TransT with the flag false, the _S counterpart of T_P.
            return PayrollFormulas.BasisFormulaString("T_S", () => _loer.TransT(i, false));
        };

        /// <summary>
        /// BR_P
        /// </summary>
        private readonly Func<int, string> BR_P = delegate (int i)
        {
            // Numbered lookup through BrowserT_P. The parameterless BR_F and BR_M keywords are
            // fixed empty strings and do not reach Loer.
            return PayrollFormulas.BasisFormulaString("BR_P", () => _loer.BrowserT_P(i));
        };

        /// <summary>
        /// BR_S
        /// </summary>
        private readonly Func<int, string> BR_S = delegate (int i)
        {
            // Numbered lookup through BrowserT_S; there is no flag, the method name selects the
            // variant.
            return PayrollFormulas.BasisFormulaString("BR_S", () => _loer.BrowserT_S(i));
        };

        /// <summary>
        /// LOHANSA
        /// </summary>
        private readonly Func<double> LOHANSA = delegate
        {
            // Reads DFeld 1 through GetDFeld directly rather than the DFeld helper, so errors are
            // logged under LOHANSA; the value read is the same field the helper would return.
            return PayrollFormulas.BasisFormulaDouble("LOHANSA", () => _loer.GetDFeld(1, false));
        };

        /// <summary>
        /// SUVABZUG
        /// </summary>
        private readonly Func<double> SUVABZUG = delegate
        {
            // No arguments; the value comes entirely from the Loer set by SetLoer.
            return PayrollFormulas.BasisFormulaDouble("SUVABZUG", () => _loer.SuvaAbzug());
        };

        /// <summary>
        /// ALVABZUG
        /// </summary>
        private readonly Func<double> ALVABZUG = delegate
        {
            // Parameterless Loer lookup; in syntax mode 1.0 is returned without calling AlvAbzug.
            return PayrollFormulas.BasisFormulaDouble("ALVABZUG", () => _loer.AlvAbzug());
        };

        /// <summary>
        /// ALVABZUG2
        /// </summary>
        private readonly Func<double> ALVABZUG2 = delegate
        {
            // Parameterless Loer lookup through AlvAbzug2. The ALV2ABZUG keyword does not call
            // this; it is a constant 0.
            return PayrollFormulas.BasisFormulaDouble("ALVABZUG2", () => _loer.AlvAbzug2());
        };

        /// <summary>
        /// GRATI
        /// </summary>
        private readonly Func<double> GRATI = delegate { return DFeld(13, "GRATI"); };

        /// <summary>
        /// MANN
        /// </summary>
        private readonly Func<bool> MANN = delegate
        {
            // Returns Loer.Mann directly. Having no parameter, it is also listed in PureFunctions.
            return PayrollFormulas.BasisFormulaBool("MANN", () => _loer.Mann());
        };

        /// <summary>
        /// PNetto (Prozentlohn Netto)
        /// </summary>
        private readonly Func<int, bool> PNETTO = delegate (int i)
        {
            // Boolean field lookup by number i through Loer.GetBFeld, with no P/S flag.
            return PayrollFormulas.BasisFormulaBool("PNETTO", () => _loer.GetBFeld(i));
        };

        /// <summary>
        /// DJ_P
        /// </summary>
        private readonly Func<int> DJ_P = delegate
        {
            // Parameterless integer from Loer.DJ_P; syntax mode yields 1.
            return PayrollFormulas.BasisFormulaInt("DJ_P", () => _loer.DJ_P());
        };

        /// <summary>
        /// DJ_S
        /// </summary>
        private readonly Func<int> DJ_S = delegate
        {
            // Parameterless integer from Loer.DJ_S, the _S counterpart of DJ_P.
            return PayrollFormulas.BasisFormulaInt("DJ_S", () => _loer.DJ_S());
        };

        /// <summary>
        /// DMT_P
        /// </summary>
        private readonly Func<int, int> DMT_P = delegate (int i)
        {
            // Service months computed by Loer from argument i with the P flag. DIENSTJAHRE reuses
            // this call with i = 0 and divides by 12.
            return PayrollFormulas.BasisFormulaInt("DMT_P", () => _loer.BerechneDienstmonate(i, true));
        };

        /// <summary>
        /// DMT_S
        /// </summary>
        private readonly Func<int, int> DMT_S = delegate (int i)
        {
            // Same service-month computation with the flag false.
            return PayrollFormulas.BasisFormulaInt("DMT_S", () => _loer.BerechneDienstmonate(i, false));
        };

        /// <summary>
        /// STELLENPENSUM
        /// </summary>
        private readonly Func<double> STELLENPENSUM = delegate
        {
            // Reads StellenPensum as a double. ANSTELLUNGPROZENT uses GetStellenPensum instead and
            // substitutes 100 when that is null.
            return PayrollFormulas.BasisFormulaDouble("STELLENPENSUM", () => _loer.StellenPensum());
        };

        /// <summary>
        /// HAUPTSTELLE
        /// </summary>
        private readonly Func<double> HAUPTSTELLE = delegate
        {
            // The lambda must produce a double, so IsAktuelleStelle yields a numeric value that
            // converts implicitly, not a bool.
            return PayrollFormulas.BasisFormulaDouble("HAUPTSTELLE", () => _loer.IsAktuelleStelle());
        };

        /// <summary>
        /// ALTER
        /// </summary>
        private readonly Func<int?, int> ALTER = delegate (int? i)
        {
            // A missing argument is passed as 0; the result of GetAlter is truncated toward zero
            // by the int cast, for example 34.9 becomes 34.
            return PayrollFormulas.BasisFormulaInt("ALTER", () => (int)_loer.GetAlter(i.GetValueOrDefault()));
        };

        /// <summary>
        /// ALTER1
        /// </summary>
        private readonly Func<int> ALTER1 = delegate
        {
            // Takes no argument, unlike ALTER, and returns GetAlter1's int without the truncating
            // cast ALTER applies.
            return PayrollFormulas.BasisFormulaInt("ALTER1", () => _loer.GetAlter1());
        };

        /// <summary>
        /// STDANSATZ
        /// </summary>
        private readonly Func<double> STDANSATZ = delegate { return DFeld(5, "STDANSATZ"); };

        /// <summary>
        /// SOLLSTD
        /// </summary>
        private readonly Func<double> SOLLSTD = delegate { return DFeld(3, "SOLLSTD"); };

        /// <summary>
        /// SPESEN
        /// </summary>
        private readonly Func<double> SPESEN = delegate { return DFeld(7, "SPESEN"); };

        /// <summary>
        /// TEILZEIT
        /// </summary>
        private readonly Func<double> TEILZEIT = delegate { return DFeld(2, "TEILZEIT"); };

        /// <summary>
        /// AKONTO
        /// </summary>
        private readonly Func<double> AKONTO = delegate { return DFeld(15, "AKONTO"); };

        /// <summary>
        /// FAMZUL
        /// </summary>
        private readonly Func<double> FAMZUL = delegate { return DFeld(14, "FAMZUL"); };

        /// <summary>
        /// PKNACHZLG
        /// </summary>
        private readonly Func<double> PKNACHZLG = delegate { return DFeld(16, "PKNACHZLG"); };

        /// <summary>
        /// FUNKZUL
        /// </summary>
        private readonly Func<double> FUNKZUL = delegate { return DFeld(11, "FUNKZUL"); };

        /// <summary>
        /// PK
        /// </summary>
        private readonly Func<double> PK = delegate { return DFeld(25, "PK"); };

        /// <summary>
        /// KK
        /// </summary>
        private readonly Func<double> KK = delegate { return DFeld(27, "KK"); };

        /// <summary>
        /// QUELL
        /// </summary>
        private readonly Func<double> QUELL = delegate { return DFeld(29, "QUELL"); };

        /// <summary>
        /// BVG
        /// </summary>
        private readonly Func<double> BVG = delegate { return DFeld(26, "BVG"); };

        /// <summary>
        /// NEBENERWERB
        /// </summary>
        private readonly Func<double> NEBENERWERB = delegate { return DFeld(2, "NEBENERWERB"); };

        /// <summary>
        /// EINHEIT
        /// </summary>
        private
            Func<double> EINHEIT =
                delegate
                {
                    // Reads the wage type currently set in Loer.LoaKey, so the value depends on
                    // which wage type the formula is attached to.
                    return PayrollFormulas.BasisFormulaDouble("EINHEIT", () => _loer.MEinheit(_loer.LoaKey));
                };

        /// <summary>
        /// ANSATZ
        /// </summary>
        private
            Func<double> ANSATZ =
                delegate
                {
                    // Rate of the wage type currently in LoaKey; the MANSATZ keyword maps to this
                    // same delegate.
                    return PayrollFormulas.BasisFormulaDouble("ANSATZ", () => _loer.MAnsatz(_loer.LoaKey));
                };

        /// <summary>
        /// BETRAG
        /// </summary>
        private
            Func<double> BETRAG =
                delegate
                {
                    // Amount of the wage type in LoaKey through MBetrag; MBETRAG is registered
                    // with this same delegate.
                    return PayrollFormulas.BasisFormulaDouble("BETRAG", () => _loer.MBetrag(_loer.LoaKey));
                };

        /// <summary>
        /// E
        /// </summary>
        private readonly Func<double> E = delegate
        {
            // Same lookup as E_P but for the current wage type in LoaKey instead of an explicit
            // number.
            return PayrollFormulas.BasisFormulaDouble("E", () => _loer.Einheit(_loer.LoaKey,
                                                                              true,
                                                                              false));
        };

        /// <summary>
        /// A
        /// </summary>
        private readonly Func<double> A = delegate
        {
            // Like A_P but with LoaKey in place of an explicit number; the third argument false
            // distinguishes it from A_PV.
            return PayrollFormulas.BasisFormulaDouble("A", () => _loer.Ansatz(_loer.LoaKey,
                                                                             true,
                                                                             false));
        };

        /// <summary>
        /// B
        /// </summary>
        private readonly Func<double> B = delegate
        {
            // Amount for LoaKey with the same flags as B_P, so B equals B_P applied to the current
            // wage type number.
            return PayrollFormulas.BasisFormulaDouble("B", () => _loer.Betrag(_loer.LoaKey,
                                                                             true,
                                                                             false));
        };

        /// <summary>
        /// Declared without an access modifier, so it is private like the other delegate fields.
        /// The true flag selects the _P count of employment months.
        /// </summary>
        readonly Func<int> ANZMT_P = delegate
        {
            return PayrollFormulas.BasisFormulaInt("ANZMT_P", () => _loer.AnzahlBeschaeftigungsmonate(true));
        };

        /// <summary>
        /// Employment-month count with the flag false.
        /// </summary>
        readonly Func<int> ANZMT_S = delegate
        {
            return PayrollFormulas.BasisFormulaInt("ANZMT_S", () => _loer.AnzahlBeschaeftigungsmonate(false));
        };

        /// <summary>
        /// Count of calculated months for the _P side, as opposed to the employment months of
        /// ANZMT_P.
        /// </summary>
        readonly Func<int> ANZBERMT_P = delegate
        {
            return PayrollFormulas.BasisFormulaInt("ANZBERMT_P", () => _loer.AnzBerechneteMonate(true));
        };

        /// <summary>
        /// Calculated-month count with the flag false.
        /// </summary>
        readonly Func<int> ANZBERMT_S = delegate
        {
            return PayrollFormulas.BasisFormulaInt("ANZBERMT_S", () => _loer.AnzBerechneteMonate(false));
        };

        /// <summary>
        /// LC_P
        /// </summary>
        private readonly Func<int, int> LC_P = delegate (int i)
        {
            // Wage code i for the _P side. RESLCODE reuses this call at an offset of 20.
            return PayrollFormulas.BasisFormulaInt("LC_P", () => _loer.LohnCode(i, true));
        };

        /// <summary>
        /// LC_S
        /// </summary>
        private readonly Func<int, int> LC_S = delegate (int i)
        {
            // Wage code i with the flag false.
            return PayrollFormulas.BasisFormulaInt("LC_S", () => _loer.LohnCode(i, false));
        };


        /// <summary>
        /// ANZTG_P
        /// </summary>
        readonly Func<int, int, double> ANZTG_P = delegate (int i1, int i2)
        {
            // Both arguments are ignored; ANZTG_P and ANZTG_S return the same Loer.AnzahlTage
            // value.
            return PayrollFormulas.BasisFormulaDouble("ANZTG_P", () => _loer.AnzahlTage());
        };
        /// <summary>
        /// ANZTG_S 
        /// </summary>
        readonly Func<int, double> ANZTG_S = delegate (int i1)
        {
            // Takes one argument where ANZTG_P takes two, so formulas must call each keyword with
            // its own argument count even though both read AnzahlTage.
            return PayrollFormulas.BasisFormulaDouble("ANZTG_S", () => _loer.AnzahlTage());
        };

        /// <summary>
        /// F_P
        /// </summary>
        readonly Func<int, int> F_P = delegate (int i)
        {
            // Only argument 1 is supported; any other value returns -1 without calling Loer.
            return PayrollFormulas.BasisFormulaInt("F_P", () => i == 1 ? _loer.LetztBerechMonat() : -1);
        };

        /// <summary>
        /// ITAB
        /// </summary>
        private readonly Func<string, int, string, string, double> ITAB = delegate (string s1, int i, string s2, string s3)
        {
            // Anführungszeichen entfernen ("NAME" ==> NAME)
            return PayrollFormulas.BasisFormulaDouble("ITAB", () => _loer.IndividualTabelle(s1?.Replace("\"", ""), i,
                                                                                           s2?.Replace("\"", ""),
                                                                                           s3?.Replace("\"", "")));
        };

        /// <summary>
        /// ITABVON
        /// </summary>
        private readonly Func<string, string, double> ITABVON = delegate (string s1, string s2)
        {
            // Anführungszeichen entfernen ("NAME" ==> NAME)
            return PayrollFormulas.BasisFormulaDouble("ITABVON", () => _loer.IndividualTabelleVon(s1.Replace("\"", ""), s2));
        };

        /// <summary>
        /// ITABBIS
        /// </summary>
        private readonly Func<string, string, double> ITABBIS = delegate (string s1, string s2)
        {
            // Anführungszeichen entfernen ("NAME" ==> NAME)
            return PayrollFormulas.BasisFormulaDouble("ITABBIS", () => _loer.IndividualTabelleBis(s1.Replace("\"", ""), s2));
        };

        /// <summary>
        /// ITABVAL
        /// </summary>
        private readonly Func<string, string, double> ITABVAL = delegate (string s1, string s2)
        {
            // Anführungszeichen entfernen ("NAME" ==> NAME)
            return PayrollFormulas.BasisFormulaDouble("ITABVAL", () => _loer.IndividualTabelleVal(s1.Replace("\"", ""), s2));
        };

        /// <summary>
        /// BVGTAB
        /// </summary>
        private readonly Func<string, int, int, double> BVGTAB = delegate (string s, int i1, int i2)
        {
            // Anführungszeichen entfernen ("NAME" ==> NAME)
            return PayrollFormulas.BasisFormulaDouble("BVGTAB",
                                                      () => _loer.BvgTab(s.Replace("\"", ""), i1, i2));
        };

        /// <summary>
        /// MB_SV
        /// </summary>
        private readonly Func<string, int, double> MB_SV = delegate (string s, int i)
        {
            // Anführungszeichen entfernen ("NAME" ==> NAME)
            return PayrollFormulas.BasisFormulaDouble("MB_SV",
                                                      () => _loer.MandBasisSozialVersich(s.Replace("\"", ""), i));
        };

        /// <summary>
        /// MB_ZUS
        /// </summary>
        private readonly Func<int, double> MB_ZUS = delegate (int i)
        {
            // Company extra field by number. No quotes are stripped because the only argument is
            // an int.
            return PayrollFormulas.BasisFormulaDouble("MB_ZUS",
                                                  () => _loer.GetFirmaZusatzfeld(i));
        };

        /// <summary>
        /// A_P
        /// </summary>
        private readonly Func<int, double> A_P = delegate (int i)
        {
            // The two flags of Ansatz choose P or S and the V variant: A_P passes true,false, A_S
            // false,false and A_PV true,true. The same scheme applies to Einheit and Betrag below.
            return PayrollFormulas.BasisFormulaDouble("A_P",
                                                      () => _loer.Ansatz(i, true, false));
        };

        /// <summary>
        /// A_S
        /// </summary>
        private readonly Func<int, double> A_S = delegate (int i)
        {
            // Identical call to SA, so A_S(3) and SA(3) return the same value.
            return PayrollFormulas.BasisFormulaDouble("A_S",
                                                      () => _loer.Ansatz(i, false, false));
        };

        /// <summary>
        /// E_P
        /// </summary>
        private readonly Func<int, double> E_P = delegate (int i)
        {
            // Unit value for wage type i, using the flag scheme described at A_P.
            return PayrollFormulas.BasisFormulaDouble("E_P",
                                                      () => _loer.Einheit(i, true, false));
        };

        /// <summary>
        /// E_S
        /// </summary>
        private readonly Func<int, double> E_S = delegate (int i)
        {
            // Identical call to SE, so E_S and SE agree for any number.
            return PayrollFormulas.BasisFormulaDouble("E_S",
                                                      () => _loer.Einheit(i, false, false));
        };

        /// <summary>
        /// B_P
        /// </summary>
        private readonly Func<int, double> B_P = delegate (int i)
        {
            // Amount for wage type i with the P flag and without the V variant.
            return PayrollFormulas.BasisFormulaDouble("B_P",
                                                      () => _loer.Betrag(i, true, false));
        };

        /// <summary>
        /// B_S
        /// </summary>
        private readonly Func<int, double> B_S = delegate (int i)
        {
            // Identical call to SB, so B_S and SB agree for any number.
            return PayrollFormulas.BasisFormulaDouble("B_S",
                                                     () => _loer.Betrag(i, false, false));
        };

        /// <summary>
        /// E_PV
        /// </summary>
        private readonly Func<int, double> E_PV = delegate (int i)
        {
            // Units with both flags true, the V variant of E_P.
            return PayrollFormulas.BasisFormulaDouble("E_PV",
                                                      () => _loer.Einheit(i, true, true));
        };

        /// <summary>
        /// A_PV
        /// </summary>
        private readonly Func<int, double> A_PV = delegate (int i)
        {
            // Rate with both flags true, the V variant of A_P.
            return PayrollFormulas.BasisFormulaDouble("A_PV",
                                                      () => _loer.Ansatz(i, true, true));
        };

        /// <summary>
        /// B_PV
        /// </summary>
        private readonly Func<int, double> B_PV = delegate (int i)
        {
            // Amount with both flags true, the V variant of B_P.
            return PayrollFormulas.BasisFormulaDouble("B_PV",
                                                      () => _loer.Betrag(i, true, true));
        };

        /// <summary>
        /// ANZKINDER
        /// </summary>
        private readonly Func<int, string, double> ANZKINDER = delegate (int i, string s)
        {
            // The string argument is accepted so the keyword signature matches, but only i is
            // passed on.
            return PayrollFormulas.BasisFormulaDouble("ANZKINDER",
                                                      () => _loer.NrKizu(i));
        };

        /// <summary>
        /// BETKINDER
        /// </summary>
        private readonly Func<int, int, string, double> BETKINDER = delegate (int i1, int i2, string s)
        {
            // Only the first argument reaches Loer; i2 and s are not used.
            return PayrollFormulas.BasisFormulaDouble("BETKINDER",
                                                      () => _loer.BetragKizu(i1));
        };

        /// <summary>
        /// ANZAUSBILD
        /// </summary>
        private readonly Func<int, string, double> ANZAUSBILD = delegate (int i, string s)
        {
            // Counterpart of ANZKINDER for education allowances; only i is passed to NrAuzu.
            return PayrollFormulas.BasisFormulaDouble("ANZAUSBILD",
                                                      () => _loer.NrAuzu(i));
        };

        /// <summary>
        /// BETAUSBILD
        /// </summary>
        private readonly Func<int, int, string, double> BETAUSBILD = delegate (int i1, int i2, string s)
        {
            // Only i1 reaches BetragAuZu, as with BETKINDER; the other two arguments fix the
            // keyword's arity only.
            return PayrollFormulas.BasisFormulaDouble("BETAUSBILD",
                                                      () => _loer.BetragAuZu(i1));
        };

        /// <summary>
        /// QS = Quellensteuer.
        /// </summary>
        private readonly Func<int, string, double> QS = delegate (int i, string s)
        {
            // Calls QSteuer with the number only; the string argument does not reach Loer.
            return PayrollFormulas.BasisFormulaDouble("QS", () => _loer.QSteuer(i));
        };

        /// <summary>
        /// JLOHN_P
        /// </summary>
        private
            Func<int, int?, double> JLOHN_P =
                delegate (int i1, int? i2)
                {
                    // Both branches make the same call, so i2 has no effect; the fixed months 1
                    // and 12 cover the whole year.
                    return PayrollFormulas.BasisFormulaDouble("JLOHN_P",
                                                              () => i2.HasValue
                                                                        ? _loer.JahresGesLohn(i1, 1, 12, true, 0, true, false,
                                                                                              -1, false, false, -1, false)
                                                                        : _loer.JahresGesLohn(i1, 1, 12, true, 0, true, false,
                                                                                              -1, false, false, -1, false));
                };

        /// <summary>
        /// JLOHN_S
        /// </summary>
        private
            Func<int, double> JLOHN_S =
                delegate (int i1)
                {
                    // Whole-year wage with the fourth argument false and the fifth 0. The literal
                    // months 1 and 12 mean the VONMONAT/BISMONAT range is not applied, so
                    // JLOHN_S(5) equals JL_S(5, 1, 12, any).
                    return PayrollFormulas.BasisFormulaDouble("JLOHN_S",
                                                              () => _loer.JahresGesLohn(i1, 1, 12, false, 0, true, false, -1,
                                                                                        false, false, -1, false));
                };

        /// <summary>
        /// JL_P
        /// </summary>
        private
            Func<int, int, int, int?, double> JL_P =
                delegate (int i1, int i2, int i3, int? i4)
                {
                    // i2 and i3 are the month range; i4 is accepted but not used.
                    return PayrollFormulas.BasisFormulaDouble("JL_P", () => _loer.JahresGesLohn(i1, i2, i3,
                                                                                                true, 0, true, false, -1,
                                                                                                false, false, -1, false));
                };

        /// <summary>
        /// JL_S
        /// </summary>
        private
            Func<int, int, int, int?, double> JL_S =
                delegate (int i1, int i2, int i3, int? i4)
                {
                    // Same as JL_P with the fourth argument false; i4 is likewise not forwarded.
                    return PayrollFormulas.BasisFormulaDouble("JL_S",
                                                              () => _loer.JahresGesLohn(i1, i2, i3, false, 0, true, false, -1,
                                                                                        false, false, -1, false));
                };

        /// <summary>
        /// JL_SE
        /// </summary>
        private
            Func<int, int, int, double> JL_SE =
                delegate (int i1, int i2, int i3)
                {
                    // Differs from JL_S only in the seventh argument, which is true here.
                    return PayrollFormulas.BasisFormulaDouble("JL_SE",() => _loer.JahresGesLohn(i1, i2, i3, false, 0, true, true,
                                                                                               -1, false, false, -1, false));
                };

        /// <summary>
        /// VJL_P
        /// </summary>
        private
            Func<int, int, int, double> VJL_P =
                delegate (int i1, int i2, int i3)
                {
                    // The fifth argument is 1 for the VJL keywords, -1 for the XJL keywords and 0
                    // for JL and JLOHN; everything else matches the corresponding JL call.
                    return PayrollFormulas.BasisFormulaDouble("VJL_P", () => _loer.JahresGesLohn(i1, i2, i3, true, 1, true, false,
                                                                                                 -1, false, false, -1, false));
                };

        /// <summary>
        /// VJL_S
        /// </summary>
        private
            Func<int, int, int, double> VJL_S =
                delegate (int i1, int i2, int i3)
                {
                    // VJL_P with the fourth argument false; i2 and i3 again give the month range.
                    return PayrollFormulas.BasisFormulaDouble("VJL_S",() => _loer.JahresGesLohn(i1, i2, i3, false, 1, true, false,
                                                                                                -1, false, false, -1, false));
                };

        /// <summary>
        /// XJL_P
        /// </summary>
        private
            Func<int, int, int, double> XJL_P =
                delegate (int i1, int i2, int i3)
                {
                    // Fifth argument -1 selects the XJL form; the months come from i2 and i3 as in
                    // JL_P.
                    return PayrollFormulas.BasisFormulaDouble("XJL_P",() => _loer.JahresGesLohn(i1, i2, i3, true, -1, true, false,
                                                                                                -1, false, false, -1, false));
                };

        /// <summary>
        /// XJL_S
        /// </summary>
        private
            Func<int, int, int, double> XJL_S =
                delegate (int i1, int i2, int i3)
                {
                    // XJL_P with the fourth argument false.
                    return PayrollFormulas.BasisFormulaDouble("XJL_S", () => _loer.JahresGesLohn(i1, i2, i3, false, -1, true, false,
                                                                                                 -1, false, false, -1, false));
                };

        /// <summary>
        /// VJLOHN_P
        /// </summary>
        private
            Func<int, double> VJLOHN_P =
                delegate (int i1)
                {
                    // Whole-year form of VJL_P, so VJLOHN_P(5) returns the same as VJL_P(5, 1,
                    // 12).
                    return PayrollFormulas.BasisFormulaDouble("VJLOHN_P",() => _loer.JahresGesLohn(i1, 1, 12, true, 1, true, false,
                                                                                                   -1, false, false, -1, false));
                };

        /// <summary>
        /// VJLOHN_S
        /// </summary>
        private
            Func<int, double> VJLOHN_S =
                delegate (int i1)
                {
                    // Whole-year form of VJL_S, so VJLOHN_S(5) equals VJL_S(5, 1, 12).
                    return PayrollFormulas.BasisFormulaDouble("VJLOHN_S",() => _loer.JahresGesLohn(i1, 1, 12, false, 1, true, false,
                                                                                                   -1, false, false, -1, false));
                };

        /// <summary>
        /// XJLOHN_P
        /// </summary>
        private
            Func<int, int?, double> XJLOHN_P =
                delegate (int i1, int? i2)
                {
                    // Whole-year form of XJL_P; i2 is not passed on, so XJLOHN_P(5, x) equals
                    // XJL_P(5, 1, 12) for any x.
                    return PayrollFormulas.BasisFormulaDouble("XJLOHN_P", () => _loer.JahresGesLohn(i1, 1, 12, true, -1, true, false, -1,
                                                                                                    false, false, -1, false));
                };

        /// <summary>
        /// XJLOHN_S
        /// </summary>
        private
            Func<int, double> XJLOHN_S =
                delegate (int i1)
                {
                    // Whole-year form of XJL_S, equal to XJL_S(i1, 1, 12).
                    return PayrollFormulas.BasisFormulaDouble("XJLOHN_S", () => _loer.JahresGesLohn(i1, 1, 12, false, -1, true,
                                                                                                    false,-1, false, false, -1, false));
                };



        /// <summary>
        /// RESN_P
        /// </summary>
        private
            Func<int, double> RESN_P =
                delegate (int i1)
                {
                    // Numeric result field by number, _P side. The parameterless RESN keyword is a
                    // separate constant 0.
                    return PayrollFormulas.BasisFormulaDouble("RESN_P",() => _loer.GetResNFeld(i1, true));
                };

        /// <summary>
        /// RESN_S
        /// </summary>
        private
            Func<int, double> RESN_S =
                delegate (int i1)
                {
                    // Numeric result field with the flag false.
                    return PayrollFormulas.BasisFormulaDouble("RESN_S",() => _loer.GetResNFeld(i1, false));
                };

        /// <summary>
        /// RESH_P
        /// </summary>
        private
            Func<int, double> RESH_P =
                delegate (int i1)
                {
                    // Result field from GetResHFeld for the _P side; RESH without parentheses is
                    // the constant 0 instead.
                    return PayrollFormulas.BasisFormulaDouble("RESH_P",() => _loer.GetResHFeld(i1, true));
                };

        /// <summary>
        /// RESH_S
        /// </summary>
        private
            Func<int, double> RESH_S =
                delegate (int i1)
                {
                    // GetResHFeld with the flag false.
                    return PayrollFormulas.BasisFormulaDouble("RESH_S",() => _loer.GetResHFeld(i1, false));
                };


        /// <summary>
        /// SALAER
        /// </summary>
        private
            Func<int, double> SALAER =
                delegate (int i1)
                {
                    // SALAER numbers are offset by 5000 into the DFeld range, for example
                    // SALAER(3) reads DFeld 5003.
                    return DFeld(i1 + 5000, "SALAER");
                };

        /// <summary>
        /// N_P
        /// </summary>
        private
            Func<int, double> N_P =
                delegate (int i1)
                {
                    // TransN_P and TransN_S are separate Loer methods rather than one method with
                    // a P/S flag.
                    return PayrollFormulas.BasisFormulaDouble("N_P",() => _loer.TransN_P(i1));
                };

        /// <summary>
        /// N_S
        /// </summary>
        private
            Func<int, double> N_S =
                delegate (int i1)
                {
                    // _S counterpart of N_P through TransN_S.
                    return PayrollFormulas.BasisFormulaDouble("N_S",() => _loer.TransN_S(i1));
                };

        /// <summary>
        /// BVGPROZ
        /// </summary>
        private
            Func<double, double> BVGPROZ =
                delegate (double d)
                {
                    // Besides the rounding keywords, this is the only keyword with a double
                    // argument, which it passes unchanged to BvgProz.
                    return PayrollFormulas.BasisFormulaDouble("BVGPROZ",() => _loer.BvgProz(d));
                };

        /// <summary>
        /// RESLCODE
        /// </summary>
        private
            Func<int, int, bool> RESLCODE =
                delegate (int i1, int i2)
                {
                    // RESLCODE tests the wage code at offset 20, for example RESLCODE(2, 7) is
                    // true when LohnCode(22, true) equals 7.
                    return PayrollFormulas.BasisFormulaBool("RESLCODE",() => _loer.LohnCode(i1 + 20, true) == i2);
                };

        /// <summary>
        /// RUNDEN
        /// </summary>
        private
            Func<double, double?, double> RUNDEN =
                delegate (double d1, double? d2)
                {
                    // With an explicit step, mode 3 of RoundingService is used with that step;
                    // without one, mode 2 with step 0 is used. The meaning of the modes is defined
                    // in RoundingService.
                    return PayrollFormulas.BasisFormulaDouble("RUNDEN",
                                                              () => d2.HasValue
                                                                        ? Convert.ToDouble(RoundingService.Round(d1,
                                                                                                                  3,
                                                                                                                  d2.Value))
                                                                        : Convert.ToDouble(RoundingService.Round(d1, 2,
                                                                                                                  0)));
                };

        /// <summary>
        /// AUFRUNDEN
        /// </summary>
        private
            Func<double, double, double> AUFRUNDEN =
                delegate (double d1, double d2)
                {
                    // AUFRUNDEN and ABRUNDEN differ only in the mode passed to RoundingService, 0
                    // and 1, with the caller's step d2.
                    return PayrollFormulas.BasisFormulaDouble("AUFRUNDEN",
                                                              () => Convert.ToDouble(RoundingService.Round(d1,
                                                                                                           0,
                                                                                                           d2)));
                };

        /// <summary>
        /// ABRUNDEN
        /// </summary>
        private
            Func<double, double, double> ABRUNDEN =
                delegate (double d1, double d2)
                {
                    // Mode 1 with the caller's step; in syntax mode 1.0 is returned and
                    // RoundingService is not called.
                    return PayrollFormulas.BasisFormulaDouble("ABRUNDEN",
                                                              () => Convert.ToDouble(RoundingService.Round(d1,
                                                                                                           1,
                                                                                                           d2)));
                };


        /// <summary>
        /// KFMRUNDEN
        /// </summary>
        private
            Func<double, double?, double> KFMRUNDEN =
                delegate (double d1, double? d2)
                {
                    // Without a step, mode 2 with a step of 0.05 is used, for example 12.37 would
                    // be rounded on a 0.05 grid.
                    return PayrollFormulas.BasisFormulaDouble("KFMRUNDEN",
                                                              () => d2.HasValue
                                                                        ? Convert.ToDouble(RoundingService.Round(d1,
                                                                                                                 2,
                                                                                                                 d2.Value))
                                                                        : Convert.ToDouble(RoundingService.Round(d1,
                                                                                                                 2,
                                                                                                                 0.05)));
                };

        /// <summary>
        /// ANZKINDERVON
        /// </summary>
        private
            Func<int, int, double> ANZKINDERVON =
                delegate (int i1, int i2)
                {
                    // Both integers are forwarded to AnzKinderVon in the order given.
                    return PayrollFormulas.BasisFormulaDouble("ANZKINDERVON", () => _loer.AnzKinderVon(i1, i2));
                };

        /// <summary>
        /// PK_LOHN_MONAT
        /// </summary>
        private
            Func<double> PKLOHN_MONAT =
                delegate
                {
                    // Parameterless pension-fund wage value from Loer; also listed in
                    // PureFunctions.
                    return PayrollFormulas.BasisFormulaDouble("PKLOHN_MONAT", () => _loer.PkLohnMonat()); 
                };

        /// <summary>
        /// PK_LOHN_JAHR
        /// </summary>
        private
            Func<double> PKLOHN_JAHR =
                delegate
                {
                    // Parameterless Loer value, the annual sibling of PKLOHN_MONAT.
                    return PayrollFormulas.BasisFormulaDouble("PKLOHN_JAHR", () => _loer.PkLohnJahr()); 
                };

        /// <summary>
        /// DURCHSSCHN_LOHN
        /// </summary>
        private
            Func<int, double> DURCHSSCHN_LOHN =
                delegate (int i1)
                {
                    // The single integer is forwarded to DurchschnittlicheLohn; its meaning is
                    // defined by Loer.
                    return PayrollFormulas.BasisFormulaDouble("DURCHSSCHN_LOHN", () => _loer.DurchschnittlicheLohn(i1));
                };

        /// <summary>
        /// DYNPK_AG
        /// </summary>
        private
            Func<double> DYNPK_AG =
                delegate { return PayrollFormulas.BasisFormulaDouble("DYNPK_AG", () => _loer.DynPK(Commons.DynPKDef.AG)); };

        /// <summary>
        /// DYNPK_AN
        /// </summary>
        private
            Func<double> DYNPK_AN =
                delegate { return PayrollFormulas.BasisFormulaDouble("DYNPK_AN", () => _loer.DynPK(Commons.DynPKDef.AN)); };


        /// <summary>
        /// SA
        /// </summary>
        private
            Func<int, double> SA =
                delegate (int i1)
                {
                    // Same Ansatz call as A_S, the S side without the V variant.
                    return PayrollFormulas.BasisFormulaDouble("SA", () => _loer.Ansatz(i1, false, false));
                };

        /// <summary>
        /// SE
        /// </summary>
        private
            Func<int, double> SE =
                delegate (int i1)
                {
                    // Same Einheit call as E_S.
                    return PayrollFormulas.BasisFormulaDouble("SE", () => _loer.Einheit(i1, false, false));
                };

        /// <summary>
        /// SB
        /// </summary>
        private
            Func<int, double> SB =
                delegate (int i1)
                {
                    // Same Betrag call as B_S.
                    return PayrollFormulas.BasisFormulaDouble("SB",() => _loer.Betrag(i1, false, false));
                };

        /// <summary>
        /// UVGZABZUG1
        /// </summary>
        private
            Func<string, int?, double> UVGZABZUG1 =
                delegate (string s, int? i)
                {
                    // When no wage type number is given, the fixed default 93905 is passed to
                    // UvgzAbzug.
                    return PayrollFormulas.BasisFormulaDouble("UVGZABZUG1",
                                                              () => i.HasValue
                                                                        ? _loer.UvgzAbzug(s, i.Value)
                                                                        : _loer.UvgzAbzug(s, 93905));
                };

        /// <summary>
        /// KTGABZUG1
        /// </summary>
        private
            Func<string, int?, double> KTGABZUG1 =
                delegate (string s, int? i)
                {
                    // When no wage type number is given, the fixed default 94000 is passed to
                    // KtgAbzug.
                    return PayrollFormulas.BasisFormulaDouble("KTGABZUG1",
                                                              () => i.HasValue
                                                                        ? _loer.KtgAbzug(s, i.Value)
                                                                        : _loer.KtgAbzug(s, 94000));
                };



        // neue Funktion
        //    1. Formelwert aus aktueller LOHA
        //       lohnausArt = 1 ==> Info-Löhne OHNE Auszahlung berücksichtigen
        //       lohnausArt = 2 ==> Info-Löhne MIT Auszahlung berücksichtigen
        private
            Func<double> UVGZABZUG2 =
                delegate {return PayrollFormulas.BasisFormulaDouble("UVGZABZUG2", () => _loer.UvgzAbzug2(true)); };

        // neue Funktion
        //    1. Formelwert aus aktueller LOHA
        //       lohnausArt = 1 ==> Info-Löhne OHNE Auszahlung berücksichtigen
        //       lohnausArt = 2 ==> Info-Löhne MIT Auszahlung berücksichtigen
        private
            Func<double> KTGABZUG2 =
                delegate {return PayrollFormulas.BasisFormulaDouble("KTGABZUG2", () => _loer.KtgAbzug2(true)); };

        // Anzahl Dienstjahre
        //      bezogen auf Erarbeitung des Gratzidienstjahres gem. aktuelles GLAV 
        private
            Func<int> DIENSTJAHRE =
                delegate {return PayrollFormulas.BasisFormulaInt("DIENSTJAHRE", () => _loer.BerechneDienstmonate(0, true) / 12); };

        // Stunden Überzeit AZG
        private readonly Func<double> UEBSTD = delegate { return DFeld(29, "UEBSTD"); };

        // Anzahl Ferientage laut GU
        private readonly Func<double> FERIENGU = delegate { return DFeld(28, "FERIENGU"); };

        // Dynamische Tabelle (Jahr, Monat, Spaltennummer)
        private
            Func<string, int, int, double> DYNTAB =
                delegate (string s, int i1, int i2)
                {
                    // The string and both numbers are passed to DynTAB exactly as received.
                    return PayrollFormulas.BasisFormulaDouble("DYNTAB", () => _loer.DynTAB(s, i1, i2));
                };

        // Familienausgleichskasse (Berechnung Beitrag für pauschale Abzüge auf jeder Lohnabrechnung)
        private
            Func<int, double> FAKBEITRAG =
                delegate (int i) { return PayrollFormulas.BasisFormulaDouble("FAKBEITRAG", () => _loer.FAKBeitrag(i)); };

        /// <summary>
        /// Listed in PureFunctions, so it can be written without parentheses. QSTSTORNO below is
        /// registered only in Functions().
        /// </summary>
        private readonly Func<double> QSTKORREKTUR = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTKORREKTUR", () => _loer.QstKorrektur());
        };

        /// <summary>
        /// Parameterless Loer value through GetQstStornoKorrektur; syntax mode yields 1.0.
        /// </summary>
        private readonly Func<double> QSTSTORNO = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTSTORNO", () => _loer.GetQstStornoKorrektur());
        };

        /// <summary>
        /// Integer day count from GetSVTage; QST_SV_TAGE_KUM reads the cumulative figure from the
        /// QST model entry instead.
        /// </summary>
        private readonly Func<int> SVTAGE = delegate
        {
            return PayrollFormulas.BasisFormulaInt("SVTAGE", () => _loer.GetSVTage());
        };

        /// <summary>
        /// For example, a null pensum gives 100 and 80 gives 80; syntax mode still yields 1.0, not
        /// 100.
        /// </summary>
        private readonly Func<double> ANSTELLUNGPROZENT = delegate
        {
            // When Loer reports no job percentage, 100 is used.
            return PayrollFormulas.BasisFormulaDouble("ANSTELLUNGPROZENT", () => _loer.GetStellenPensum() ?? 100);
        };

        /// <summary>
        /// Each call fetches the model and looks up the node for the pay date again; nothing is
        /// cached between keywords.
        /// </summary>
        private readonly Func<double> BESCHGRADTOT = delegate
        {
            // All QST keywords look up the withholding-tax model entry at the current pay date; a
            // missing model or entry yields 0 instead of an exception.
            return PayrollFormulas.BasisFormulaDouble("BESCHGRADTOT", () => _loer.GetQstModel()
                ?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.BeschäftigungsgradTotal ?? 0);
        };

        /// <summary>
        /// Tax amount of the entry for the pay date. QST_INKASSO uses the same GetQSTBetrag value
        /// as the base for its percentage.
        /// </summary>
        private readonly Func<double> QUELLENSTEUER = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QUELLENSTEUER", () => _loer.GetQstModel()
                ?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.GetQSTBetrag() ?? 0);
        };

        /// <summary>
        /// For example, an annual-model entry returns its GetQstSBLohn, while a monthly-model entry
        /// returns 0.
        /// </summary>
        private readonly Func<double> QSTSB_JAHR = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTSB_JAHR", () =>
            {
                // The chain yields null when there is no model or node, and null compares unequal
                // to Jahresmodell, so the check below also returns 0 in that case.
                var e = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                // Only the annual model reports a QST base wage here; any other model type, or no
                // entry, returns 0. QSTSB_MONAT mirrors this for the monthly model.
                if (ModelType.Jahresmodell !=  e?.ModelType)
                    return 0;
                return e?.GetQstSBLohn() ?? 0;
            });
        };

        /// <summary>
        /// Monthly counterpart of QSTSB_JAHR; QSTSBLOHN returns the same figure without filtering
        /// by model type.
        /// </summary>
        private readonly Func<double> QSTSB_MONAT = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTSB_MONAT", () =>
            {
                var e = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                // A null entry compares unequal to Monatsmodell and yields 0.
                if (ModelType.Monatsmodell != e?.ModelType)
                    return 0;
                return e?.GetQstSBLohn() ?? 0;      
            });
        };

        /// <summary>
        /// Gives 1 for an annual entry and 0 for a monthly entry or none. Together with
        /// MONATSMODELL, at most one of the two is 1 for a given entry.
        /// </summary>
        private readonly Func<int> JAHRESMODELL = delegate
        {
            return PayrollFormulas.BasisFormulaInt("JAHRESMODELL",
                () => _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value?.ModelType == ModelType.Jahresmodell ? 1 : 0);
        };

        /// <summary>
        /// Gives 1 only for a monthly entry; a missing model or node gives 0.
        /// </summary>
        private readonly Func<int> MONATSMODELL = delegate
        {
            return PayrollFormulas.BasisFormulaInt("MONATSMODELL",
                () => _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value?.ModelType == ModelType.Monatsmodell ? 1 : 0);
        };

        /// <summary>
        /// Returns the same GetQSTLohn value as QSTLOHN, with 0 when no entry exists.
        /// </summary>
        private readonly Func<double> QSTBASISLOHN = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTBASISLOHN", () => _loer.GetQstModel()
                ?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.GetQSTLohn() ?? 0);
        };

        /// <summary>
        /// Aperiodic part of the QST base wage from the entry for the pay date, or 0 without one.
        /// </summary>
        private readonly Func<double> QSTSBLOHN_APERIODISCH = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTSBLOHN_APERIODISCH", () => _loer.GetQstModel()
                ?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.GetQSTLohnAperiodisch() ?? 0);
        };

        /// <summary>
        /// Periodic part; together with the aperiodic keyword it splits the QST base wage.
        /// </summary>
        private readonly Func<double> QSTSBLOHN_PERIODISCH = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTSBLOHN_PERIODISCH", () => _loer.GetQstModel()
                ?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.GetQSTLohnPeriodisch() ?? 0);
        };

        /// <summary>
        /// Flag companion of QST_ANSATZ_SFR: it is 1 exactly when that keyword can return a
        /// non-zero amount.
        /// </summary>
        private readonly Func<int> QSTABZUG_SFR = delegate
        {
            // Returns 1 only when the rate is a fixed amount; a missing entry or rate gives 0.
            return PayrollFormulas.BasisFormulaInt("QSTABZUG_SFR", () => _loer.GetQstModel()
                ?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.Ansatz?.Type == QstAnsatzType.VALUE ? 1 : 0);
        };

        /// <summary>
        /// Yields the same result as QST_ANSATZ_PERC for every entry.
        /// </summary>
        private readonly Func<double> QSTABZUG_PROZENT = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTABZUG_PROZENT", () =>
            {
                // Ansatz is read without checking Value, so only a missing model or node
                // short-circuits to null here.
                var ansatz = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value.Ansatz;
                // The percentage is returned only for a percent-type rate; fixed-amount rates
                // yield 0 here and are read through QST_ANSATZ_SFR.
                if (ansatz == null)
                    return 0;

                if (ansatz.Type != QstAnsatzType.PROZENT)
                    return 0;

                // The stored rate is returned as is, with no division by 100.
                return ansatz.Ansatz;
            });
        };

        /// <summary>
        /// Adjustment sum, available only for annual-type entries.
        /// </summary>
        private readonly Func<double> QSTAUSGLEICH = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTAUSGLEICH", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry == null)
                    return 0;

                // Monthly entries have no adjustment sum; any other model type is cast to
                // IQstModelEntryYear, so it must implement that interface.
                if (entry.ModelType == ModelType.Monatsmodell)
                    return 0;

                // For an annual-model entry this yields the sum of its adjustments.
                return ((IQstModelEntryYear) entry).GetSumAusgleiche();
            });
        };

        /// <summary>
        /// QST wage of the entry for the pay date, or 0 when none exists.
        /// </summary>
        private readonly Func<double> QSTLOHN = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTLOHN", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry == null)
                    return 0;

                return entry.GetQSTLohn();
            });
        };

        /// <summary>
        /// Unlike QSTSB_JAHR and QSTSB_MONAT, this reads GetQstSBLohn for either model type.
        /// </summary>
        private readonly Func<double> QSTSBLOHN = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QSTSBLOHN", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry == null)
                    return 0;

                return entry.GetQstSBLohn();
            });
        };

        /// <summary>
        /// Flag 1 or 0 for other employment; BESCHGRAD_ANDERE gives the degree of that employment.
        /// </summary>
        private readonly Func<int> ANDERE_BESCH = delegate
        {
            return PayrollFormulas.BasisFormulaInt("ANDERE_BESCH", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry == null)
                    return 0;

                return entry.AndereBeschäftigung ? 1 : 0;
            });
        };

        /// <summary>
        /// Degree of other employment, or 0 when no entry exists; BESCHGRAD subtracts it from the
        /// total.
        /// </summary>
        private readonly Func<double> BESCHGRAD_ANDERE = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("BESCHGRAD_ANDERE", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry == null)
                    return 0;

                return entry.BeschäftigungsgradAndere;
            });
        };

        /// <summary>
        /// Own employment degree derived from two entry values; BESCHGRADTOT and BESCHGRAD_ANDERE
        /// return the two parts separately.
        /// </summary>
        private readonly Func<double> BESCHGRAD = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("BESCHGRAD", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry == null)
                    return 0;

                // Own employment degree is the total minus other employments, for example 100
                // total and 40 other give 60.
                return entry.BeschäftigungsgradTotal - entry.BeschäftigungsgradAndere;
            });
        };

        /// <summary>
        /// Percent rate of the entry. Combined with QST_ANSATZ_SFR, at most one of the two is
        /// non-zero for an entry, since a rate has one type.
        /// </summary>
        private readonly Func<double> QST_ANSATZ_PERC = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_ANSATZ_PERC", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry?.Ansatz == null)
                    return 0;
                    
                if (entry.Ansatz.Type != QstAnsatzType.PROZENT)
                    return 0;

                return entry.Ansatz.Ansatz;
            });
        };

        /// <summary>
        /// Fixed-amount rate of the entry; percent-type rates yield 0 here.
        /// </summary>
        private readonly Func<double> QST_ANSATZ_SFR = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_ANSATZ_SFR", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                if (entry?.Ansatz == null)
                    return 0;

                if (entry.Ansatz.Type != QstAnsatzType.VALUE)
                    return 0;

                return entry.Ansatz.Ansatz;
            });
        };

        /// <summary>
        /// QST day count of the entry for the pay date, or 0 when there is no entry.
        /// </summary>
        private readonly Func<int> QST_TAGE = delegate
        {
            return PayrollFormulas.BasisFormulaInt("QST_TAGE", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.QstTage?? 0;                
            });
        };

        /// <summary>
        /// Effective working days of the entry, or 0 without one.
        /// </summary>
        private readonly Func<double> QST_ARBEITSTAGE_EFF = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_ARBEITSTAGE_EFF", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.ArbeitsTageEffektiv ?? 0;
            });
        };
        /// <summary>
        /// Cumulative effective working days, the running counterpart of QST_ARBEITSTAGE_EFF.
        /// </summary>
        private readonly Func<double> QST_ARBEITSTAGE_EFF_KUM = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_ARBEITSTAGE_EFF_KUM", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.ArbeitsTageEffKum ?? 0;
            });
        };
        /// <summary>
        /// Integer keyword reading QstTageCH; its cumulative counterpart below returns a double.
        /// </summary>
        private readonly Func<int> QST_ARBEITSTAGE_CH = delegate
        {
            return PayrollFormulas.BasisFormulaInt("QST_ARBEITSTAGE_CH", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.QstTageCH ?? 0;
            });
        };
        /// <summary>
        /// Cumulative Swiss days from QstCHTageKumuliert, returned as a double.
        /// </summary>
        private readonly Func<double> QST_ARBEITSTAGE_CH_KUM = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_ARBEITSTAGE_CH_KUM", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.QstCHTageKumuliert ?? 0;
            });
        };

        /// <summary>
        /// Cumulative periodic SB wage of the entry, or 0 without one.
        /// </summary>
        private readonly Func<double> QST_SB_LOHN_PER_KUM = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_SB_LOHN_PER_KUM", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.SBPeriodischLohnKum ?? 0;
            });
        };

        /// <summary>
        /// Cumulative aperiodic SB wage, the counterpart of QST_SB_LOHN_PER_KUM.
        /// </summary>
        private readonly Func<double> QST_SB_LOHN_APER_KUM = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_SB_LOHN_APER_KUM", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.SBAperiodischLohnKum ?? 0;
            });
        };

        /// <summary>
        /// Cumulative SV days from the QST model entry, unlike SVTAGE, which asks Loer directly.
        /// </summary>
        private readonly Func<int> QST_SV_TAGE_KUM = delegate
        {
            return PayrollFormulas.BasisFormulaInt("QST_SV_TAGE_KUM", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.SvTageKumuliert ?? 0;
            });
        };

        /// <summary>
        /// Cumulative QST days, the running counterpart of QST_TAGE.
        /// </summary>
        private readonly Func<int> QST_TAGE_KUM = delegate
        {
            return PayrollFormulas.BasisFormulaInt("QST_TAGE_KUM", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                return entry?.QstTageKumuliert ?? 0;
            });
        };

        /// <summary>
        /// The only QST model keyword that takes an argument, a wage code string.
        /// </summary>
        private readonly Func<string, double> QST_LOHN_KUM_PER_CODE = delegate(string code)
        {
            // Handles syntax mode and logging itself instead of using BasisFormulaDouble, but with
            // the same behaviour: 1 in syntax mode, log and rethrow on error.
            if (_loer.SyntaxOnly)
                return 1;

            // Entered only outside syntax mode, as in the shared wrappers.
            try
            {
                // Looks up the entry for the pay date in the same way as the other QST keywords;
                // no entry yields 0.
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                // The code is trimmed before the lookup, so spaces around a quoted code in the
                // formula do not affect matching.
                return entry?.GetQSTLohnKumByCode(code.SecureTrim()) ?? 0;
            }
            catch (Exception exception)
            {
                // The keyword name is written literally into the message, matching the wrappers'
                // format.
                Logger.Error(exception, "Fehler Functions.QST_LOHN_KUM_PER_CODE: $" + exception.Message);
                throw;
            }
        };


        /// <summary>
        /// Total count with no argument, unlike ANZKINDER, which takes a number.
        /// </summary>
        private readonly Func<double> ANZBERKIZU = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("ANZBERKIZU", () => _loer.NrKiZuTotal());
        };

        /// <summary>
        /// Total count for education allowances, the parameterless counterpart of ANZAUSBILD.
        /// </summary>
        private readonly Func<double> ANZBERAUZU = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("ANZBERAUZU", () => _loer.NrAuZuTotal());
        };

        /// <summary>
        /// Converts Loer's boolean into 1 or 0 so formulas can use it in arithmetic.
        /// </summary>
        private readonly Func<int> NACHZ_NACH_AUSTRITT_KORR = delegate
        {
            return PayrollFormulas.BasisFormulaInt("NACHZ_NACH_AUSTRITT_KORR", () => _loer.IstNachzahlungNachAustrittAlsKorrektur() ? 1 : 0);
        };

        /// <summary>
        /// Tax amount of the entry at exit rather than at the pay date.
        /// </summary>
        private readonly Func<double> QST_BETRAG_AUSTRITT = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_BETRAG_AUSTRITT", () =>
            {
                // Uses the exit node of the model instead of the node at the current pay date.
                var entry = _loer.GetQstModel()?.FindAustrittsNode()?.Value;
                // No exit node or no model gives 0.
                return entry?.GetQSTBetrag() ?? 0;
            });
        };

        /// <summary>
        /// Boolean flag of the entry for the pay date; VOR_QST_BEITRAG gives the matching
        /// correction amount.
        /// </summary>
        private readonly Func<bool> VOR_QST_BEITRAG_GUTSCHREIBEN = delegate
        {
            return PayrollFormulas.BasisFormulaBool("VOR_QST_BEITRAG_GUTSCHREIBEN", () =>
            {
                // Same pay-date lookup as the numeric QST keywords.
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                // Compared with true so that a missing entry gives false.
                return entry?.HasMultipleLLAndInFollowingLL == true;
            });
        };

        /// <summary>
        /// Correction amount of the entry, or 0 when none exists.
        /// </summary>
        private readonly Func<double> VOR_QST_BEITRAG = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("VOR_QST_BEITRAG", () =>
            {
                var entry = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum())?.Value;
                // A null correction value or a missing entry both give 0.
                return entry?.MultipleLLKorrektur ?? 0;
            });
        };

        /// <summary>
        /// Returns the canton commission value itself, whereas QST_INKASSO applies it as a
        /// percentage to the tax amount.
        /// </summary>
        private readonly Func<double> QST_KOMMISSION = delegate { return PayrollFormulas.BasisFormulaDouble("QST_KOMMISSION", () =>
        {
            // The node is kept apart from its Value; only the entry is used after this line.
            var node = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum());
            var entry = node?.Value;

            // No entry for the pay date gives 0 without logging, unlike a missing canton below.
            if (entry == null)
                return 0;

            // Without a canton the commission key cannot be built; this is logged as an error and
            // 0 is returned instead of throwing.
            if (string.IsNullOrWhiteSpace(entry?.Canton))
            {
                // The log line names the pay date in dd.MM.yyyy form and the PersKey, so a missing
                // canton can be traced to a person and month while the formula continues with 0.
                Logger.Error($"Kein QST-Kanton in Monat {Lohnlauf.GetAbrechnungsDatum():dd.MM.yyyy} für Person {_loer.PersKey} definiert");
                return 0;
            }
            
            // The commission is read from the social insurance base under the key QST plus the
            // trimmed, upper-case canton, for example canton "zh " gives QSTZH.
            var kommission = _loer.MandBasisSozialVersich($"QST{entry?.Canton.SecureTrim().ToUpperInvariant()}", -1);
            // Debug output only; the canton is trimmed and upper-cased again, as for the key.
            Logger.Debug($"QST-Kommission[{entry?.Canton.SecureTrim().ToUpperInvariant()}]:{kommission}");
            return kommission;
        }); };

        /// <summary>
        /// Combines the canton commission with the entry's tax amount; the steps up to the key
        /// lookup match QST_KOMMISSION.
        /// </summary>
        private readonly Func<double> QST_INKASSO = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("QST_INKASSO", () =>
            {
                var node = _loer.GetQstModel()?.FindNode(Lohnlauf.GetAbrechnungsDatum());
                var entry = node?.Value;

                if (entry == null)
                    return 0;

                // A blank canton, whitespace included, is logged as an error and gives 0, so no
                // commission key is built.
                if (string.IsNullOrWhiteSpace(entry?.Canton))
                {
                    Logger.Error($"Kein QST-Kanton in Monat {Lohnlauf.GetAbrechnungsDatum():dd.MM.yyyy} für Person {_loer.PersKey} definiert");
                    return 0;
                }
                
                // Passes -1 as the number, as QST_KOMMISSION does; MB_SV passes the formula's
                // number instead.
                var kommission = _loer.MandBasisSozialVersich($"QST{entry?.Canton.SecureTrim().ToUpperInvariant()}", -1);
                // The commission is a percentage of the withholding-tax amount, for example 2
                // percent of 500 gives 10.
                var inkasso = (kommission * entry.GetQSTBetrag()) / 100.0; // prozentual
                // The commission and the computed collection amount are both logged at debug level
                // with the normalized canton.
                Logger.Debug($"QST-Kommission[{entry?.Canton.SecureTrim().ToUpperInvariant()}]:{kommission}");
                Logger.Debug($"QST-Inkasso[{entry?.Canton.SecureTrim().ToUpperInvariant()}]:{inkasso}");
                // Not rounded here; any rounding is left to the formula, for example through
                // RUNDEN or KFMRUNDEN.
                return inkasso;
            });
        };

        /// <summary>
        /// Parameterless value from Loer.GFLohn, also listed in PureFunctions.
        /// </summary>
        private readonly Func<double> GFLOHN = delegate
        {
            return PayrollFormulas.BasisFormulaDouble("GFLOHN", () => _loer.GFLohn());
        };
    }
}
