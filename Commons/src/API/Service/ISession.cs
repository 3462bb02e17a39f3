/*
 * Disposable holder of an XPO Session together with an IUser.
 */
using Commons.API.Model;
using DevExpress.Xpo;
using System;

namespace Commons.API.Service
{
    public interface ISession : IDisposable
    {
        Session Session { get; }
        IUser User { get; }
    }
}
