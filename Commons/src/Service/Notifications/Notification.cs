/*
 * Title and body text of a notification kept by the notifications service.
 */
namespace Commons.Service.Notifications;

public class Notification
{
    public string Title { get; set; }
    public string Content { get; set; }
}
