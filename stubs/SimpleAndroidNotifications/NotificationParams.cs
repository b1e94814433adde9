// Stand-in for SimpleAndroidNotifications.NotificationParams (Simple Android Notifications): what to show and when.
using System;
using UnityEngine;

namespace SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
    }
}
