/*
 * A role with a name and descriptions in German, English, French and Italian. Permissions are tied
 * to it through IRolePermission links.
 */
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    public interface IRole : IModel
    {
        string Name { get; set; }
        string DescriptionDE { get; set; }
        string DescriptionEN { get; set; }
        string DescriptionFR { get; set; }
        string DescriptionIT { get; set; }
    }
}
