/*
 * Flat export row that joins one salary field amount and its four-language description with the
 * salary cycle, the employee's identity and workload, and the employment dates. It also carries
 * four-language Stellenbezeichnung, Abteilung, Funktion and Einstufung texts, and has no logic
 * beyond ToString.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class PersonHistoryDataExportModel
    {
        public PersonHistoryDataExportModel()
        {
        }

        public int EmployeeId { get; set; }
        public int EmploymentId { get; set; }
        public int SortKey { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays distinct from zero.
        /// </summary>
        public double? SalaryFieldAmount { get; set; }
        public string SalaryFieldDescDE { get; set; }
        public string SalaryFieldDescFR { get; set; }
        public string SalaryFieldDescIT { get; set; }
        public string SalaryFieldDescEN { get; set; }
        public int SalaryCycleId { get; set; }
        public DateTime SalaryCycleDate { get; set; }
        public string EmployeeNr { get; set; }
        public string SocialInsuranceNr { get; set; }
        public string Lastname { get; set; }
        public string Firstname { get; set; }
        /// <summary>
        /// Non-nullable, so an unset birthdate reads as DateTime.MinValue, unlike the nullable
        /// EmploymentStart and EmploymentLeave.
        /// </summary>
        public DateTime Birthdate { get; set; }
        public double Workload { get; set; }
        public string StellenBezeichnungDE { get; set; }
        public string StellenBezeichnungFR { get; set; }
        public string StellenBezeichnungIT { get; set; }
        public string StellenBezeichnungEN { get; set; }
        public DateTime? EmploymentStart { get; set; }
        public DateTime? EmploymentLeave { get; set; }
        public string AbteilungDE { get; set; }
        public string AbteilungFR { get; set; }
        public string AbteilungIT { get; set; }
        public string AbteilungEN { get; set; }
        public string FunktionDE { get; set; }
        public string FunktionFR { get; set; }
        public string FunktionIT { get; set; }
        public string FunktionEN { get; set; }
        public string EinstufungDE { get; set; }
        public string EinstufungFR { get; set; }
        public string EinstufungIT { get; set; }
        public string EinstufungEN { get; set; }

        /// <summary>
        /// Only EmployeeNr goes through SecureTrim; Lastname and Firstname are used as stored, and
        /// a null one concatenates as an empty string.
        /// </summary>
        public override string ToString()
        {
            return "PersonDataExportModel[" + EmployeeNr.SecureTrim() + " - " + Lastname + ", " + Firstname + "]";
        }
    }
}
