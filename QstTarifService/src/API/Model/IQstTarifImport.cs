/*
 * Contract for one import record: its date, its file or URL, and its year.
 */
using System;
using Commons.API.Model;

namespace QstTarifService.API.Model
{
    public interface IQstTarifImport : IModel
    {
        DateTime ImportDate { get; set; }
        string Filename { get; set; }
        int Year { get; set; }
    }
}
