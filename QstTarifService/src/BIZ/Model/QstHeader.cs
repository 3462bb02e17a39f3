/*
 * Plain property bag implementing IQstHeader, with no logic beyond its auto-properties.
 */
using QstTarifService.API.Model;
using System;

namespace QstTarifService.BIZ.Model
{
    class QstHeader : IQstHeader
    {
        public string Kanton { get; set; }
        public string SSL { get; set; }
        public DateTime Erstellungsdatum { get; set; }
        public int NrOfRecords { get; set; }
    }
}
