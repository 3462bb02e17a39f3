using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// A version of the master database.
    /// </summary>
    public interface IVersion : IModel
    {
        System.Version Version { get; set; }
        string Description { get; set; }
    }
}
