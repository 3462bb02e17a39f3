/*
 * Plain rate holder, where Type tells whether Ansatz is a percentage or a fixed amount.
 */
using MIVORIO.BIZ.Qst2021.API;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    internal class QstAnsatz : IQstAnsatz
    {
        public QstAnsatzType Type { get; set; }
        public double Ansatz { get; set; }

        public override string ToString()
        {
            // Any type other than PERCENT is printed as Swiss francs.
            var qstAnsatzType = (Type == QstAnsatzType.PERCENT) ? "%" : "sFr";
            return $"QstAnsatz[Type:{qstAnsatzType}, Ansatz:{Ansatz}]";
        }
    }
}
