/*
 * Holds one company's record: its name, the audit fields shared with the other models, and license
 * data made of a status, an optional end date, a person number and a current active employee
 * count.
 */
using System;
using Commons.API.Model;
using Payroll.LicenseService.Enums;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    class Company : ICompany
    {
        public string Name { get; set; }
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public LicenseStatus LicenseStatus { get; set; }
        public DateTime? LicenseValidUntil { get; set; }
        public int LicensePersonNumber { get; set; }
        public int CurrentActiveEmployees { get; set; }
    }
}
