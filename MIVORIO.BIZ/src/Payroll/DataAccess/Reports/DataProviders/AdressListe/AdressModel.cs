/*
 * Carries one employee's address as settable properties; AdressListeDapperDataProvider returns a
 * sequence of these as the data models it hands to ReportData.Result.
 */
namespace Payroll.DataAccess.Reports.DataProviders.AdressListe
{
    /// <summary>
    /// One row of the payroll address list: an employee's payroll address.
    /// </summary>
    public class AdressModel
    {
        /// <summary>
        /// The only numeric member; every other value, EmplNo included, is held as text and stays
        /// null unless set.
        /// </summary>
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplTitle { get; set; }
        public string EmplShortName { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public string EmplAddress { get; set; }
        public string EmplZusatz { get; set; }
        public string EmplZIP { get; set; }
        public string EmplCity { get; set; }
        public string EmplCountry { get; set; }
        public string EmplPhone1 { get; set; }
        public string EmplPhone2 { get; set; }
    }
}
