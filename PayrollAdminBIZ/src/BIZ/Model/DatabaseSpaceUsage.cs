/*
 * Plain holder for one database's name, version, edition and a decimal usage figure.
 */
namespace PayrollAdminBIZ.BIZ.Model
{
    public class DatabaseSpaceUsage
    {
        public string Database { get; set; }
        public string Version { get; set; }
        public string Edition { get; set; }

        public decimal Usage { get; set; }
    }
}
