using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// Links a permission to a role by their ids.
    /// </summary>
    public interface IRolePermission : IModel
    {
        int Permission { get; set; }
        int Role { get; set; }
    }
}
