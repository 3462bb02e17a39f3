/*
 * Event data giving the number of notifications after a change.
 */
using System;

namespace Commons.Service.Notifications;

public class NotificationsCountChangedArgs : EventArgs
{
    public int Count { get; set; }
}
