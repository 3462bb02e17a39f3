/*
 * Lists notification kinds, each tied by a key to a localized description in the project's
 * Resources.
 */
using Commons;
using CommonsUI.Properties;

namespace CommonsUI
{
    public enum NotificationType
    {
        [LocalizedDescription("NotificationType_ERROR", typeof(Resources))]
        ERROR,
        [LocalizedDescription("NotificationType_INFO", typeof(Resources))]
        INFO,
        [LocalizedDescription("NotificationType_WARNING", typeof(Resources))]
        WARNING
    }
}
