/*
 * Turns one sal_ELMResult row, with its linked status row, into a result model and trims its text
 * fields. Year works out the reporting year from that status: a BVG date wins, otherwise the end
 * date of the Period text is used. A null source leaves every property at its default, including a
 * null ElmStatus.
 */
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Model.API;
using System;
using Commons.API.i18n;
using MIVORIO.BIZ.Model;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class ElmResultModel : IElmResultModel
    {
        public ElmResultModel() { }

        public ElmResultModel(sal_ELMResult source)
        {
            // Returning early keeps the object usable as an empty result when no row exists.
            if (source is null)
            {
                return;
            }

            Name = source.Name.SecureTrim();
            Id = source.Key_ELMResult;
            VersicherungsTyp = source.VersicherungsTyp;
            // The status row is wrapped in its own model. That model's constructor also accepts
            // null and then leaves its fields at their defaults.
            ElmStatus = new ElmStatusModel(source.ELMStatus);
            URL = source.URL.SecureTrim();
            Key = source.Key.SecureTrim();
            Passwort = source.Passwort.SecureTrim();
            Status = source.Status.SecureTrim();
            GueltigBis = source.Gueltig_bis;
            Warnungen = source.Warnungen.SecureTrim();
            Meldung = source.Meldung.SecureTrim();
            Abgeholt = source.Abgeholt;
            SalaryResultObj = source.SalaryResultObj.SecureTrim();
            InstitutionIDRef = source.InstitutionIDRef;
            DialogRequest = source.DialogRequest.SecureTrim();
            DialogResponse = source.DialogResponse.SecureTrim();
            ReplyRequest = source.ReplyRequest.SecureTrim();
            ReplyResponse = source.ReplyResponse.SecureTrim();
        }

        public Int32 Id { get; set; }

        public Int32 VersicherungsTyp { get; set; }

        public String Name { get; set; }

        public String URL { get; set; }

        public String Key { get; set; }

        public String Passwort { get; set; }

        public String Status { get; set; }

        public DateTime GueltigBis { get; set; }

        public String Warnungen { get; set; }

        public String Meldung { get; set; }

        public Boolean Abgeholt { get; set; }

        public String SalaryResultObj { get; set; }

        public String InstitutionIDRef { get; set; }

        public IElmStatusModel ElmStatus { get; set; }

        public String DialogRequest { get; set; }

        public String DialogResponse { get; set; }
        public String ReplyRequest { get; set; }
        public String ReplyResponse { get; set; }

        /// <summary>
        /// Yields null when there is no BVG date and Period is empty, or when Period matches
        /// neither of the two patterns below. Period "01.01.2023 - 31.01.2023 - x" splits into
        /// three parts and so also gives null.
        /// </summary>
        public int? Year {
            get
            {
                if (ElmStatus.BVGDate.HasValue)
                {
                    return ElmStatus.BVGDate.Value.Year;
                }
                if(ElmStatus.Period.IsNotNullOrEmpty()) 
                {
                    // 01.01.2023 - 31.01.2023
                    var split = ElmStatus.Period.Split('-');
                    // Only the end date is parsed, after all spaces are removed, so " 31.01.2023"
                    // becomes "31.01.2023" and gives 2023. The exact invariant format rejects
                    // forms such as "1.1.2023".
                    if(split.Length == 2 && DateTime.TryParseExact(split[1].Replace(" ", string.Empty), "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime date))
                    {
                        return date.Year;
                    }
                    // 16.01.2023
                    if (split.Length == 1 && DateTime.TryParseExact(split[0].Replace(" ", string.Empty), "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime date2))
                    {
                        return date2.Year;
                    }
                }
                return null;
            }
        }
    }
}
