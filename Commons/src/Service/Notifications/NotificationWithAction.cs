/*
 * Notification extended with a callback and a title for that callback.
 */
using System;

namespace Commons.Service.Notifications;

public class NotificationWithAction : Notification
{
    public string ActionTitle { get; set; }

    public Action Action { get; set; }
}
