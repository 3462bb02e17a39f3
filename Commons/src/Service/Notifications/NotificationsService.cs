/*
 * Keeps notifications in a concurrent dictionary keyed by an int tag and raises
 * NotificationsCountChanged with the current count after each add, remove or clear. Plain
 * notifications and ones with actions share one store.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Commons.API.Service;

namespace Commons.Service.Notifications;

public class NotificationsService : INotificationsService
{
    private ConcurrentDictionary<int, Notification> _notifications = new ConcurrentDictionary<int, Notification>();
    public event EventHandler<NotificationsCountChangedArgs> NotificationsCountChanged;

    public void AddNotification(int tag, string title, string content)
    {
        // TryAdd keeps the existing entry when the tag is taken, so a duplicate is ignored, yet
        // the event still fires with the unchanged count.
        _notifications.TryAdd(tag, new Notification
        {
            Title = title,
            Content = content
        });
        OnNotificationsListChanged(_notifications.Count);
    }

    public void AddNotification(int tag, string title, string content, string actionTitle, Action action)
    {
        _notifications.TryAdd(tag, new NotificationWithAction
        {
            Title = title,
            Content = content,
            ActionTitle = actionTitle,
            Action = action
        });
        OnNotificationsListChanged(_notifications.Count);
    }

    public void RemoveNotification(int tag)
    {
        // An unknown tag changes nothing but still raises the event.
        _notifications.TryRemove(tag, out var value);
        OnNotificationsListChanged(_notifications.Count);
    }

    public void ClearNotifications()
    {
        _notifications.Clear();
        OnNotificationsListChanged(0);
    }

    /// <summary>
    /// Builds a new list on each call, so a returned collection does not follow later changes, and
    /// its order is the dictionary's.
    /// </summary>
    public IReadOnlyCollection<Notification> Notifications => _notifications.Values.ToList().AsReadOnly();

    private void OnNotificationsListChanged(int count)
    {
        NotificationsCountChanged?.Invoke(this, new NotificationsCountChangedArgs
        {
            Count = count
        });
    }
}
