/*
 * Mutable tariff model. QstTarifService fills it from stored rows through MdoToModel or an inline
 * projection, and builds it directly for the zero-income case in TryGetQstTarif. The audit fields
 * satisfy IModel, and Id stays null until a stored row's id is copied in.
 */
using Commons.API.Model;
using QstTarifService.API.Model;
using System;

namespace QstTarifService.BIZ.Model
{
    public class QstTarif : IQstTarif
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public string Recordart { get; set; }
        public string Transaktionsart { get; set; }
        public string Kanton { get; set; }
        public string Qstcode { get; set; }
        public DateTime Gültigab { get; set; }
        public double Einkommenab { get; set; }
        public double Schritt { get; set; }
        public string Geschlecht { get; set; }
        public int Anzkinder { get; set; }
        public double Steuerfr { get; set; }
        public double Steuerpr { get; set; }
        public string Status { get; set; }      
        public int Year { get; set; }

        /// <summary>
        /// Shows only Id and Kanton, so an instance built for zero income prints with an empty Id.
        /// </summary>
        public override string ToString()
        {
            return $"QstTarif[Id:{Id}, Kanton:{Kanton}]";
        }
    }
}
