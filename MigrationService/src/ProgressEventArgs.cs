/*
 * EventArgs subclass carrying one text message, stored as given and replaceable through its public
 * setter.
 */
using System;

namespace MigrationService
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
