using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.BIZ.Model;

namespace PayrollAdminBIZ.Service
{
    /// <summary>
    /// The roles the program tells apart by name.
    /// </summary>
    public static class StandardRoles
    {
        public static IRole SysAdmin { get; } = new Role { Name = nameof(SysAdmin) };
        public static IRole Admin { get; } = new Role { Name = nameof(Admin) };
        public static IRole PowerUser { get; } = new Role { Name = nameof(PowerUser) };
    }
}
