/*
 * Declares two contracts: IAbteilung, which returns its data as an XPO XPCollection, and
 * IBankenstammModel, a view of one bank record with codes, institute name, address, SWIFT, a
 * Fromdate to Todate range and insert audit fields.
 */
using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Converters;
using MIVORIO.BIZ.DeSerializer;
using MIVORIO.BIZ.Mail;
using MIVORIO.BIZ.Mail.Models;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Manager;


namespace MIVORIO.BIZ
{
    interface IAbteilung
    {
        XPCollection Data(bool inaktiveunterdruecken = false);
    }

    public interface IBankenstammModel
    {
        int Id { get; }
        string Bcnummer { get; }
        string Filialid { get; }
        string Bankengruppe { get; }
        string Sicnummer { get; }
        string Hauptsitz { get; }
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
        /// IsDeleted is the only settable member, so consumers can mark a record deleted while
        /// everything else stays read-only through this interface.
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
