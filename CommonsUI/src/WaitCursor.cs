using System;
using System.Windows.Forms;

namespace CommonsUI
{
    /// <summary>
    /// Shows the wait cursor until disposed, then restores the cursor that was shown before.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previous;

        public WaitCursor()
        {
            _previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previous;
        }
    }
}
