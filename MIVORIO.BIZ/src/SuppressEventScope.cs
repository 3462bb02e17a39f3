using System;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Scope that KstVerteilung opens around its deletes and saves; nothing in the code reads it.
    /// </summary>
    public sealed class SuppressEventScope : IDisposable
    {
        public static SuppressEventScope Create() => new SuppressEventScope();

        public void Dispose()
        {
        }
    }
}
