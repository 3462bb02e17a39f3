using System;

namespace Payroll.DataAccess.Reports.Entities
{
    /// <summary>
    /// One row of the birthday list, named like the employee columns the birthday report reads.
    /// </summary>
    public class GeburtstagModel
    {
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public DateTime EmplBirthdate { get; set; }
    }
}
