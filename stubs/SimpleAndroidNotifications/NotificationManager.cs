// Stand-in for SimpleAndroidNotifications.NotificationManager (Simple Android Notifications): keeps the scheduled notifications by id and logs.
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAndroidNotifications
{
    public class NotificationManager
    {
        private static readonly NotificationManager m_instance = new NotificationManager();

        // Stub-only: the notifications scheduled and not cancelled, by id.
        public readonly Dictionary<int, NotificationParams> standInScheduled = new Dictionary<int, NotificationParams>();

        public static NotificationManager Instance
        {
            get { return m_instance; }
        }

        // A notification with the id of a scheduled one replaces it.
        public int Send(NotificationParams notificationParams)
        {
            standInScheduled[notificationParams.Id] = notificationParams;
            Debug.Log(string.Format("[Notifications] Send: id = {0}, delay = {1}, title = {2}, message = {3}",
                notificationParams.Id, notificationParams.Delay, notificationParams.Title, notificationParams.Message));
            return notificationParams.Id;
        }

        public void Cancel(int id)
        {
            standInScheduled.Remove(id);
            Debug.Log("[Notifications] Cancel: id = " + id);
        }
    }
}
