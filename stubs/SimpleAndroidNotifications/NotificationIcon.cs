// Stand-in for SimpleAndroidNotifications.NotificationIcon (Simple Android Notifications): the small icons.
namespace SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }
}
