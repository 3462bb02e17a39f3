/*
 * Bank master-data record covering clearing and branch numbers, bank group, participation fields,
 * language, names, address and contact data, SWIFT code, a validity range and insert audit fields.
 */
using System;

namespace MIVORIO.BIZ.Model.API
{
    public interface IBankenstammModel
    {
        int Id { get; }
        string Bcnummer { get; }
        string Filialid { get; }
        string Bankengruppe { get; }
        string Sicnummer { get; }
        string Hauptsitz { get; }
        /// <summary>
        /// Bcart is the only nullable numeric field, so callers must handle null.
        /// </summary>
        int? Bcart { get; }
        string Sicteilnahme { get; }
        string Eurosicteilnahme { get; }
        string Sprachcode { get; }
        string Kurzbezeichnung { get; }
        string Bank_Institut { get; }
        string Domizil_Quartier { get; }
        string Postadresse { get; }
        string Plz { get; }
        string Ort { get; }
        string IsoCode { get; }
        string Swift { get; }
        DateTime Fromdate { get; }
        DateTime Todate { get; }
        DateTime Insertdate { get; }
        string Insertuser { get; }
        string Insertmachine { get; }
        /// <summary>
        /// IsDeleted is the only settable member, so its deletion state can change while every
        /// other field stays read-only.
        /// </summary>
        bool IsDeleted { get; set; }
        string BCNummerNeu { get; }
        string Telefon { get; }
        string Fax { get; }
        string Vorwahl { get; }
        string PostKonto { get; }
        string SIC { get; }
        string AktuellBCNr { get; }
    }
}
