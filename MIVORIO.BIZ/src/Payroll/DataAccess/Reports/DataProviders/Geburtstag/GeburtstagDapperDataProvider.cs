/*
 * Lists a company's non-template employees whose birth month lies in an inclusive month range,
 * optionally only chosen keys, by name and first name, together with the report parameters.
 * AddParameters must run before GetDataAsync, which builds the SQL with parallel name and value
 * lists, runs it on the default XPO session and maps rows by column position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess.Reports.Entities;

namespace Payroll.DataAccess.Reports.DataProviders.Geburtstag
{
    /// <summary>
    /// The birthday list of a company: its employees (templates left out) born in the month range, optionally only
    /// those selected, by name and first name; the report parameters come back with the rows.
    /// </summary>
    public class GeburtstagDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private int _firma;
        private Language _language;
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;

        public GeburtstagDapperDataProvider AddParameters(List<int> mitarbeiterList, int firma, Language language, int vonMonat, int bisMonat, int jahr)
        {
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _language = language;
            _vonMonat = vonMonat;
            _bisMonat = bisMonat;
            _jahr = jahr;
            return this;
        }

        public Task<(IEnumerable<GeburtstagModel> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // Names omit the @ of the SQL placeholders and are paired with their values by index.
            var names = new List<string> { "firma", "vonMonat", "bisMonat" };
            var values = new List<object> { _firma, _vonMonat, _bisMonat };
            var sql = "SELECT key_mitarbeiter, PersNr, Name, Vorname, GebDatum FROM sal_mitarbeiter"
                      + " WHERE FK_Firma = @firma AND template = 0 AND MONTH(GebDatum) >= @vonMonat AND MONTH(GebDatum) <= @bisMonat";
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                // A selection of 7 and 9 adds names m0, m1, values 7, 9 and the clause IN
                // (@m0,@m1); without entries no key filter applies.
                names.AddRange(_mitarbeiterList.Select((m, i) => "m" + i));
                values.AddRange(_mitarbeiterList.Cast<object>());
                sql += " AND key_mitarbeiter IN (" + string.Join(",", _mitarbeiterList.Select((m, i) => "@m" + i)) + ")";
            }
            sql += " ORDER BY Name, Vorname";

            // Columns are read by SELECT position, 0 the key to 4 the birth date; as string yields
            // null for any non-string value.
            var rows = XpoDefault.Session.ExecuteQuery(sql, names.ToArray(), values.ToArray()).ResultSet[0].Rows;
            var models = rows.Select(r => new GeburtstagModel
            {
                EmplKey = Convert.ToInt32(r.Values[0]),
                EmplNo = r.Values[1] as string,
                EmplName = r.Values[2] as string,
                EmplFirstName = r.Values[3] as string,
                EmplBirthdate = Convert.ToDateTime(r.Values[4])
            }).ToList();

            // The year filters nothing; it only reaches the report here.
            var parameters = new Dictionary<string, object>
            {
                { "Language", _language }, { "VonMonat", _vonMonat }, { "BisMonat", _bisMonat }, { "Jahr", _jahr }
            };
            // The query has already run, so the task is returned completed.
            return Task.FromResult<(IEnumerable<GeburtstagModel>, Dictionary<string, object>)>((models, parameters));
        }
    }
}
