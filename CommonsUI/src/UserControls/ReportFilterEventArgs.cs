using System;

namespace CommonsUI.UserControls
{
    /// <summary>
    /// Passed to the init, load, save and delete handlers of a report filter storage control.
    /// </summary>
    public class ReportFilterEventArgs : EventArgs
    {
    }
}
