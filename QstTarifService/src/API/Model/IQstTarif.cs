/*
 * Contract for one tariff row, filled from stored rows by QstTarifService and returned by
 * TryGetQstTarif.
 */
using System;
using Commons.API.Model;

namespace QstTarifService.API.Model
{
    public interface IQstTarif : IModel
    {
        string Recordart { get; set; }
        string Transaktionsart { get; set; }
        string Kanton { get; set; }
        string Qstcode { get; set; }
        DateTime Gültigab { get; set; }
        /// <summary>
        /// A lookup picks the row with the highest Einkommenab that is not above the queried
        /// income.
        /// </summary>
        double Einkommenab { get; set; }
        double Schritt { get; set; }
        string Geschlecht { get; set; }
        int Anzkinder { get; set; }
        double Steuerfr { get; set; }
        double Steuerpr { get; set; }
        string Status { get; set; }
        int Year { get; set; }
    }
}
