// Stand-in for the licence model of the licence library (Payroll.LicenseService.Model): the two fields 012's
// CompanyService reads.
using System;

namespace Payroll.LicenseService.Model
{
    public class LicenseModel
    {
        public int AnzahlPersonen { get; set; }
        public DateTime GueltigBis { get; set; }
    }
}
