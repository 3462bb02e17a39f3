/*
 * Database server model with credentials or integrated security, two read-only connection strings,
 * and a nullable Check result.
 */
namespace Commons.API.Model
{
    public interface IDbServer : IModel
    {
        string Name { get; set; }
        bool IntegratedSecurity { get; set; }
        string DBUser { get; set; }
        string DBPassword { get; set; }
        string ConnectionString { get; }
        string MaskedConnectionString { get; }
        bool? Check { get; set; }
    }
}
