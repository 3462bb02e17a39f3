/*
 * A plain data holder whose properties are all freely settable, with no checks that they agree.
 */
namespace MIVORIO.BIZ.Model
{
    public class EmployeeEmploymentProxy
    {
        public int EmployeeId { get; set; }
        public int EmploymentId { get; set; }
        public string PersNr { get; set; }
        public string Lastname  { get; set; }
        public string Firstname { get; set; }
    }
}
