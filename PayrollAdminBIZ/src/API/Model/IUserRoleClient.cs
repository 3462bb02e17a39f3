using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// Gives a user a role on a client, all by id.
    /// </summary>
    public interface IUserRoleClient : IModel
    {
        int Client { get; set; }
        int Role { get; set; }
        int User { get; set; }
    }
}
