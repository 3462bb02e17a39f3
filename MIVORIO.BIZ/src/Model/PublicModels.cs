/*
 * Gathers small transfer models: salutation data, an AHV bundle that holds the data and dynamic
 * lines of one insurance history, and a model for company insurance data. The AHV bundle offers
 * lookups by code number and by line. VersDataModel can be filled either from a database row or
 * from the admin API interface.
 */
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Model
{
    public class AnredeStruct
    {
        public String Bezeichnung0 { get; set; }

        public String Bezeichnung1 { get; set; }

        public String Bezeichnung2 { get; set; }

        public String Bezeichnung3 { get; set; }

        public String Geschlecht { get; set; }

        public int Key_anrede { get; set; }

        public String Kuerzel { get; set; }
    }

    public class AhvDataModel
    {
        public int VersicherungHistory { get; set; }

        public List<VersDataModel> VersDataModel { get; set; } = [];
        /// <summary>
        /// FirstOrDefault returns the first entry with that code, so with duplicates the earlier
        /// one wins, and it returns null when none matches.
        /// </summary>
        public VersDataModel GetVersDataByCode(int code) => VersDataModel.FirstOrDefault<VersDataModel>(m => m.CodeNr == code);

        public List<DynAhvModel> DynAhvModel { get; set; } = [];
        /// <summary>
        /// Same lookup rule as above: first match by line, or null.
        /// </summary>
        public DynAhvModel GetAhvDynDataByZeile(int? zeile) => DynAhvModel.FirstOrDefault<DynAhvModel>(m => m.Zeile == zeile);
    }

    public class VersDataModel
    {
        public VersDataModel() { }


        public VersDataModel(sal_firmaversicherungen source)
        {
            // Id holds the insurance key from the composite key, not a row key, so several codes
            // of one insurance share the same Id. CodeNr tells them apart.
            Id = source.key.fk_versicherung;
            CodeNr = source.key.codenummer;
            Description0 = source.Bezeichnung0.SecureTrim();
            Comment0 = source.Kommentar0.SecureTrim();
            Description1 = source.Bezeichnung1.SecureTrim();
            Comment1 = source.Kommentar1.SecureTrim();
            Description2 = source.Bezeichnung2.SecureTrim();
            Comment2 = source.Kommentar2.SecureTrim();
            Description3 = source.Bezeichnung3.SecureTrim();
            Comment3 = source.Kommentar3.SecureTrim();
            Value = source.wert;
            From = source.fromdate;
            To = source.todate;
            Pg = source.PG.SecureTrim();
        }

        /// <summary>
        /// The strings are copied as the interface gives them, without the trimming that the row
        /// constructor applies.
        /// </summary>
        public VersDataModel(PayrollAdminBIZ.API.Model.IVersicherungData source)
        {
            // The cast requires the source to implement Commons.API.Model.IModel as well, and it
            // throws InvalidCastException otherwise.
            Id = ((Commons.API.Model.IModel)source).Id;
            CodeNr = source.CodeNr;
            Description0 = source.Description0;
            Description1 = source.Description1;
            Description2 = source.Description2;
            Description3 = source.Description3;
            Value = source.Value;
            Comment0 = source.Comment0;
            Comment1 = source.Comment1;
            Comment2 = source.Comment2;
            Comment3 = source.Comment3;
            From = source.From;
            To = source.To;
            Pg = source.Pg;
        }

        public int? Id { get; set; }

        public int CodeNr { get; set; }

        public String Description0 { get; set; }

        public String Description1 { get; set; }

        public String Description2 { get; set; }

        public String Description3 { get; set; }

        /// <summary>
        /// Nullable here, although the row constructor always sets a value from wert.
        /// </summary>
        public double? Value { get; set; }

        public String Comment0 { get; set; }

        public String Comment1 { get; set; }

        public String Comment2 { get; set; }

        public String Comment3 { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public String Pg { get; set; }
    }

    
}
