/*
 * Builds an employee address list for a report from one raw SQL query run through the default XPO
 * session. AddParameters stores the employee filter and report language and returns the same
 * instance, so it is meant to be called before GetData. GetData adds the optional ID filter to the
 * SQL, runs it, and projects each returned row into an AdressModel. GetEmplTitle picks the
 * salutation text for the stored language while those rows are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using Payroll.DataAccess.Reports.DataProviders.AdressListe;

namespace MIVORIO.BIZ.Reports.AdressListe
{
    internal class AdressListeDevExpressDataProvider
    {
        /// <summary>
        /// Employee keys that limit the result; when it holds no entries, GetData adds no key
        /// filter and so returns every matching non-template employee.
        /// </summary>
        private List<int> _mitarbeiterList;
        /// <summary>
        /// Chooses which of the four salutation columns becomes EmplTitle.
        /// </summary>
        private Language _language;

        /// <summary>
        /// Returns this so the call can be chained straight into GetData.
        /// </summary>
        public AdressListeDevExpressDataProvider AddParameters(List<int> mitarbeiterList, Language language)
        {
            _language = language;
            _mitarbeiterList = mitarbeiterList;
            return this;
        }

        public IEnumerable<AdressModel> GetData()
        {
            // Because the WHERE clause tests sal_mitarbeiteradressen, only employees with an
            // address row flagged lohnblattadresse = 1 come back. The LEFT JOINs still let
            // salutation, town and company data be missing. An employee with several such rows
            // appears once per row.
            var query = @"SELECT  
                dbo.sal_mitarbeiter.key_mitarbeiter AS EmplKey,  
                rtrim(dbo.sal_mitarbeiter.PersNr) AS EmplNo,  
                rtrim(dbo.sal_mitarbeiter.PersNr2) AS EmplNo2,  
                rtrim(dbo.sal_mitarbeiter.PersNr3) AS EmplNo3,  
                rtrim(dbo.sal_anreden.bezeichnung0) as EmplTitleL1,  
                rtrim(dbo.sal_anreden.bezeichnung1) as EmplTitleL2, 
                rtrim(dbo.sal_anreden.bezeichnung2) as EmplTitleL3, 
                rtrim(dbo.sal_anreden.bezeichnung3) as EmplTitleL4, 
                rtrim(dbo.sal_mitarbeiter.Kuerzel) AS EmplShortName, 
                rtrim(dbo.sal_mitarbeiter.Name) AS EmplName,  
                rtrim(dbo.sal_mitarbeiter.Vorname) AS EmplFirstName, 
                CONCAT(rtrim(dbo.sal_mitarbeiteradressen.strasse), ' ' ,rtrim(dbo.sal_mitarbeiteradressen.houseNr)) AS EmplAddressLine,  
                Rtrim(dbo.sal_mitarbeiter.persinfo1) AS EmplPhone1,  
                Rtrim(dbo.sal_mitarbeiter.persinfo4) AS EmplPhone2,  
                rtrim(dbo.sal_mitarbeiteradressen.zusatzbezeichnung) AS EmplZusatz, 
                rtrim(dbo.sal_ortschaften.plz) as EmplAddressZip,  
                rtrim(dbo.sal_ortschaften.ort) as EmplCity,  
                rtrim(dbo.sal_ortschaften.land) as EmplCountry, 
                rtrim(dbo.sal_firma.bezeichnung) as ClientCaption, 
                rtrim(dbo.sal_firma.strasse) as ClientStreet, 
                rtrim(firmaOrtschaft.plz) as ClientZIP, 
                rtrim(firmaOrtschaft.ort) as ClientCity, 
                rtrim(firmaOrtschaft.land) as ClientCountry  
                FROM sal_mitarbeiter 
                LEFT OUTER JOIN dbo.sal_anreden 
	                ON dbo.sal_anreden.key_anrede = dbo.sal_mitarbeiter.FK_Anrede 
                LEFT OUTER JOIN  dbo.sal_mitarbeiteradressen 
	                ON dbo.sal_mitarbeiteradressen.fk_mitarbeiter = dbo.sal_mitarbeiter.key_mitarbeiter 
                LEFT OUTER JOIN  dbo.sal_ortschaften 
	                ON dbo.sal_mitarbeiteradressen.fk_plzort = sal_ortschaften.key_plzortnr 
                LEFT OUTER JOIN dbo.sal_firma 
	                ON dbo.sal_firma.key_firma = sal_mitarbeiter.FK_Firma 
                LEFT OUTER JOIN dbo.sal_ortschaften firmaOrtschaft
	                ON dbo.sal_firma.fk_plzortnr = firmaOrtschaft.key_plzortnr  
                WHERE dbo.sal_mitarbeiteradressen.lohnblattadresse = 1 
                AND sal_mitarbeiter.template = 0
            ";

            // Without this branch the query covers all non-template employees.
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                // For example, the keys 3 and 7 become "3,7", and the clause added is " AND
                // dbo.sal_mitarbeiter.key_mitarbeiter IN (3,7)".
                var mitarbeiterIds = string.Join(",", _mitarbeiterList);
                query += " AND dbo.sal_mitarbeiter.key_mitarbeiter IN (" + mitarbeiterIds + ")";
            }

            // The SQL runs here, when GetData is called, and not when the returned sequence is
            // enumerated.
            var result = XpoDefault.Session.ExecuteQueryWithMetadata(query);
            // The first result set holds the column metadata, and the rows are in the second. The
            // mapping built here turns each alias into its position in a row's Values, so the code
            // below does not depend on the column order in the SELECT.
            var columnNames = result.ResultSet[0].ColumnNames();

            // This projection is deferred. The casts and GetEmplTitle run only when the caller
            // enumerates the result, so a cast failure or an unsupported language surfaces then.
            // The language used is whatever _language holds at that moment.
            var data = from row in result.ResultSet[1].Rows
                       let emplKey = (int) row.Values[columnNames["EmplKey"]]
                       let emplAddressLine = (string) row.Values[columnNames["EmplAddressLine"]]
                       let clientCaption = (string) row.Values[columnNames["ClientCaption"]]
                       let clientCity = (string) row.Values[columnNames["ClientCity"]]
                       let clientCountry = (string) row.Values[columnNames["ClientCountry"]]
                       let clientStreet = (string) row.Values[columnNames["ClientStreet"]]
                       let clientZIP = (string) row.Values[columnNames["ClientZIP"]]
                       let emplCity = (string) row.Values[columnNames["EmplCity"]]
                       let emplCountry = (string) row.Values[columnNames["EmplCountry"]]
                       let emplFirstName = (string) row.Values[columnNames["EmplFirstName"]]
                       let emplName = (string) row.Values[columnNames["EmplName"]]
                       let emplNo = (string) row.Values[columnNames["EmplNo"]]
                       let emplNo2 = (string) row.Values[columnNames["EmplNo2"]]
                       let emplNo3 = (string) row.Values[columnNames["EmplNo3"]]
                       let emplPhone1 = (string) row.Values[columnNames["EmplPhone1"]]
                       let emplPhone2 = (string) row.Values[columnNames["EmplPhone2"]]
                       let emplShortName = (string) row.Values[columnNames["EmplShortName"]]
                       let emplTitleL1 = (string) row.Values[columnNames["EmplTitleL1"]]
                       let emplTitleL2 = (string) row.Values[columnNames["EmplTitleL2"]]
                       let emplTitleL3 = (string) row.Values[columnNames["EmplTitleL3"]]
                       let emplTitleL4 = (string) row.Values[columnNames["EmplTitleL4"]]
                       let emplAddressZip = (string) row.Values[columnNames["EmplAddressZip"]]
                       let emplZusatz = (string) row.Values[columnNames["EmplZusatz"]]
                       select new AdressModel
                       {
                           // EmplAddress gets the street and house number joined with a space by
                           // CONCAT in the SQL.
                           EmplKey = emplKey,
                           EmplAddress = emplAddressLine,
                           EmplCity = emplCity,
                           EmplCountry = emplCountry,
                           EmplFirstName = emplFirstName,
                           EmplName = emplName,
                           EmplNo = emplNo,
                           EmplPhone1 = emplPhone1,
                           EmplPhone2 = emplPhone2,
                           EmplShortName = emplShortName,
                           EmplTitle = GetEmplTitle(_language, emplTitleL1, emplTitleL2, emplTitleL3, emplTitleL4),
                           EmplZIP = emplAddressZip,
                           EmplZusatz = emplZusatz
                       };
            // Enumerating the sequence again repeats the projection over the rows already fetched.
            // It does not run the SQL again.
            return data;
        }

        /// <summary>
        /// The parameters follow the column order bezeichnung0 to bezeichnung3 as de, fr, it and
        /// en. For example, with Language.fr the text from bezeichnung1 is returned.
        /// </summary>
        private string GetEmplTitle(Language language, string itemDe, string itemFr, string itemIt, string itemEn)
        {
            switch (language)
            {
                case Language.de:
                    return itemDe.SecureTrim();
                case Language.fr:
                    return itemFr.SecureTrim();
                case Language.it:
                    return itemIt.SecureTrim();
                case Language.en:
                    return itemEn.SecureTrim();
                default:
                    // Any language other than these four throws, which ends the enumeration of the
                    // whole report data.
                    throw new ArgumentOutOfRangeException(nameof(language), language, null);
            }
        }
    }
}
