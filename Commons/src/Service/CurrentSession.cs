/*
 * Pairs an XPO Session with the user acting through it; disposing the pair disposes the session.
 */
using Commons.API.Model;
using Commons.API.Service;
using DevExpress.Xpo;

namespace Commons.Service;

internal class CurrentSession : ISession
{
    internal CurrentSession(Session session, IUser user)
    {
        Session = session;
        User = user;
    }

    public Session Session { get; }
    public IUser User { get; }

    public void Dispose()
    {
        Session?.Dispose();
    }
}
