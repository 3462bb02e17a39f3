/*
 * Declares an OnModify event plus a read-only NotifyEnabled flag.
 */
using System;

namespace CommonsUI
{
    public interface INotifyModified
    {
        event EventHandler OnModify;

        bool NotifyEnabled { get; }
    }
}
