/*
 * Evaluates formula strings with a Jint engine whose globals are the functions from Formulas and
 * PayrollFormulas, registered once in the constructor. Before each evaluation a Loer is handed to
 * the payroll functions: the caller's for a value, or a container-resolved one flagged SyntaxOnly
 * for a syntax check. Failures are logged and reported through a FormulaError with a null result.
 */
using System;
using Esprima;
using MIVORIO.BIZ.ioc;
using Jint;
using Jint.Runtime;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.Parser
{
    [Singleton]
    internal class JintParser : IParser
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One engine is reused for every evaluation, so the registered functions stay in place
        /// across calls.
        /// </summary>
        private readonly Engine _engine;
        private Loer _loer;
        private readonly PayrollFormulas _payrollFormulas;

        public JintParser()
        {
            _engine = new Engine();
            var formulas = new Formulas();
            var functions = formulas.Functions();
            foreach (var function in functions)
            {
                _engine.SetValue(function.Key, function.Value);
            }
            _payrollFormulas = new PayrollFormulas();
            // These are registered after the Formulas entries, so a duplicate name would replace
            // the earlier value.
            foreach (var function in _payrollFormulas.Functions())
            {
                _engine.SetValue(function.Key, function.Value);
            }
        }

        public int VonMonat { get; set; }

        public int BisMonat { get; set; }

        /// <summary>
        /// The formula is actually executed against the syntax-only Loer, and true means no
        /// exception was raised.
        /// </summary>
        public bool CheckSyntax(string formel, out FormulaError error)
        {
            InitLoer4Syntax();
            Evaluate(formel, out error);
            return error == null;
        }

        /// <summary>
        /// The Loer is set before evaluation so that this call runs against it.
        /// </summary>
        public object TryGetValue(string formel, Loer loer, out FormulaError error)
        {
            _payrollFormulas.SetLoer(loer);
            return Evaluate(formel, out error);
        }

        private object Evaluate(string formel, out FormulaError error)
        {
            error = null;
            try
            {
                // The completion value of the last statement is returned as a CLR object, e.g.
                // "MAX(2,5)" yields 5.
                return _engine.Execute(formel).GetCompletionValue().ToObject();
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Fehler in Formel {formel}: {e.Message}");
                error = new FormulaError { Message = e.Message };
                return null;
            }
        }

        /// <summary>
        /// The Loer is resolved only on first use and reused afterwards, and the flag is set again
        /// on every check.
        /// </summary>
        private void InitLoer4Syntax()
        {
            if (_loer == null)
            {
                _loer = Bootstrapper.GetInstance<Loer>();
            }
            _loer.SyntaxOnly = true;
            _payrollFormulas.SetLoer(_loer);
        }
    }
}
