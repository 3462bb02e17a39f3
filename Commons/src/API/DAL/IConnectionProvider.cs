using DevExpress.Xpo;

namespace Commons.API.DAL
{
    /// <summary>
    /// Hands out sessions on the data layer registered for a database.
    /// </summary>
    public interface IConnectionProvider
    {
        Session GetSession(Database database);
        API.Service.ISession GetCurrentSession(Database database);
    }
}
