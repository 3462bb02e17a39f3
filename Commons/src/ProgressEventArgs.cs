using System;

namespace Commons
{
    /// <summary>
    /// Progress message, optionally with the count reached so far.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs()
        {
        }

        public ProgressEventArgs(string message)
        {
            Text = message;
        }

        public string Text { get; set; }
        public int Progress { get; set; }
    }
}
