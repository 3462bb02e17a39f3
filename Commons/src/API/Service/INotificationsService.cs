/*
 * Manages notifications added and removed by int tag, optionally with an action title and
 * callback, and exposes a read-only collection plus a count-changed event.
 */
using System;
using System.Collections.Generic;
using Commons.Service.Notifications;

namespace Commons.API.Service
{
    public interface INotificationsService
    {
        IReadOnlyCollection<Notification> Notifications { get; }

        event EventHandler<NotificationsCountChangedArgs> NotificationsCountChanged;

        void AddNotification(int tag, string title, string content);
        void AddNotification(int tag, string title, string content, string actionTitle, Action action);
        void RemoveNotification(int tag);
        void ClearNotifications();
    }
}
