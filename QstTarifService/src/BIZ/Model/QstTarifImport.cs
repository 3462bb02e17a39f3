/*
 * Import record model that GetLastUpdates builds from the latest stored import of each year,
 * copying the id and audit fields.
 */
using System;
using Commons.API.Model;
using QstTarifService.API.Model;

namespace QstTarifService.BIZ.Model
{
    public class QstTarifImport : IQstTarifImport
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime ImportDate { get; set; }
        public string Filename { get; set; }
        public int Year { get; set; }
        
        /// <summary>
        /// The dd.MM.yyyy format drops the time of day from ImportDate.
        /// </summary>
        public override string ToString()
        {
            return $"QstTarifImport[Id:{Id}, Import:{ImportDate:dd.MM.yyyy}]";
        }
    }
}
