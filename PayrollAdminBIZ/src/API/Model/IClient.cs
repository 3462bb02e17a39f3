using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// A client (tenant): its own database (Catalog) on a database server.
    /// </summary>
    public interface IClient : IModel
    {
        string Catalog { get; set; }
        string Name { get; set; }
        int DbServer { get; set; }
        int? Verantwortlicher { get; set; }
        int? Stellvertreter { get; set; }
        bool Deactivated { get; set; }
        bool Vorlage { get; set; }
        int? CompanyId { get; set; }
    }
}
