/*
 * The three XML namespaces of the salary declaration (standard of 2013-05-14): the request around it (service
 * types), the container element and the declaration's own content.
 */
namespace Obbenix.Payroll.Swissdec.Xml
{
    public static class SalaryDeclarationNamespaces
    {
        public const string ServiceTypes = "http://www.swissdec.ch/schema/sd/20130514/SalaryDeclarationServiceTypes";

        public const string Container = "http://www.swissdec.ch/schema/sd/20130514/SalaryDeclarationContainer";

        public const string Declaration = "http://www.swissdec.ch/schema/sd/20130514/SalaryDeclaration";
    }
}
