/*
 * Contract for a licensed company: its name, its licence status and optional end date, the
 * licensed person count and the current active employee count.
 */
using System;
using Commons.API.Model;
using Payroll.LicenseService.Enums;

namespace PayrollAdminBIZ.API.Model
{
    public interface ICompany : IModel
    {
        string Name { get; set; }
        LicenseStatus LicenseStatus { get; set; }
        DateTime? LicenseValidUntil { get; set; }
        int LicensePersonNumber { get; set; }
        int CurrentActiveEmployees { get; set; }
    }
}
