/*
 * Declares header fields: Kanton, SSL, creation date and record count.
 */
using System;

namespace QstTarifService.API.Model
{
    public interface IQstHeader
    {
        string Kanton { get; set; }
        string SSL { get; set; }
        DateTime Erstellungsdatum { get; set; }
        int NrOfRecords { get; set; }
    }
}
