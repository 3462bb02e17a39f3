/*
 * Implements the standard dispose pattern: Dispose calls the virtual Dispose(true) and suppresses
 * finalization, and subclasses override Dispose(bool) to release their resources. The flag makes
 * repeated calls do nothing.
 */
namespace MIVORIO.BIZ
{
    using System;

    public class BasisIDisposable : IDisposable
    {
        #region IDisposable implementation

        private bool _disposed;

        //Implement IDispoable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        #endregion IDisposable implementation
    }
}
