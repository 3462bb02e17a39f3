/*
 * Declares the read view of one salary amount, tied to an employee, a position and a settlement
 * date, and the shape of a withholding-tax code history.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public interface ISalary
    {
        DateTime Abrechnungsdatum { get; }
        int MitarbeiterKey { get; }
        int StelleKey { get; }
        DateTime? StellenEintritt { get; }

        DateTime? StellenAustritt { get; }

        /// <summary>
        /// Unlike the other members these are settable, so they can be assigned after the record
        /// exists.
        /// </summary>
        AccountingPeriod AccountingPeriod { get; set; }

        Lohnlauf Lohnlauf { get; set; }

        double Betrag { get; }
    }

    public interface IQstCodeHistory
    {
        int Sonderfall { get; }

        string QstCode { get; }

        int Kinder { get; }
    }

}
