/*
 * A permission that may sit under a parent, with a name, descriptions in four languages and an
 * optional OldId.
 */
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    public interface IPermission : IModel
    {
        int? ParentId { get; set; }
        string Name { get; set; }
        string DescriptionDE { get; set; }
        string DescriptionEN { get; set; }
        string DescriptionFR { get; set; }
        string DescriptionIT { get; set; }
        int? OldId { get; set; }
    }
}
