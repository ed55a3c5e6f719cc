using System;
using System.Collections.Generic;

namespace MPNotificationBar
{
    /// <summary>
    /// NotificationBarManager
    /// </summary>
    public static class NotificationBarManager
    {
        /// <summary>
        /// A single queue shared by every plugin. Display order is insertion order.
        /// </summary>
        private static List<INotification> _Notifications = new List<INotification>();
        /// <summary>
        /// IDs count up from 1 and are not reused while the process runs.
        /// </summary>
        private static int _LastNotificationID = 0;

        /// <summary>
        /// Delegate Notification Added
        /// </summary>
        public delegate void NotificationAdded(INotification iNotification);

        /// <summary>
        /// Notification Added Event
        /// </summary>
        public static event NotificationAdded OnNotificationAdded;

        /// <summary>
        /// Delegate Notification Removed
        /// </summary>
        public delegate void NotificationRemoved(INotification iNotification);

        /// <summary>
        /// Notification Removed Event
        /// </summary>
        public static event NotificationRemoved OnNotificationRemoved;

        /// <summary>
        /// Add a notification to the queue
        /// </summary>
        /// <param name="iNotification">Notification to display</param>
        public static void AddNotification(INotification iNotification)
        {
            // The ID is assigned before the item is queued and before subscribers are told, so
            // handlers see the final ID. Adding the same instance twice queues it twice, carrying
            // the later ID.
            iNotification.NotificationID = ++_LastNotificationID;
            _Notifications.Add(iNotification);

            // Subscribers run synchronously on the caller's thread. The overlay's handler sleeps
            // one second when the queue was empty, so this call blocks for that long.
            if (OnNotificationAdded != null)
            {
                OnNotificationAdded(iNotification);
            }
        }
        #region Add New Notification

        /// <summary>
        /// Add notification to the queue
        /// </summary>
        /// <param name="PluginID">PluginID</param>
        /// <param name="Text">Text to display</param>
        public static INotification AddNotification(int PluginID, string Text, NotificationBarManager.Types NotificationType)
        {
            Notification iNotification = new Notification(PluginID, Text, NotificationType);
            AddNotification(iNotification);
            return iNotification;
        }
        /// <summary>
        /// Add notification to the queue
        /// </summary>
        /// <param name="PluginID">PluginID</param>
        /// <param name="Text">Text to display</param>
        public static INotification AddNotification(int PluginID, string Text, NotificationBarManager.Types NotificationType, bool NeedsProgressBar)
        {
            Notification iNotification = new Notification(PluginID, Text, NotificationType, NeedsProgressBar);
            AddNotification(iNotification);
            return iNotification;
        }
        /// <summary>
        /// Add notification to the queue
        /// </summary>
        /// <param name="PluginID">PluginID</param>
        /// <param name="Text">Text to display</param>
        public static INotification AddNotification(int PluginID, string Text, NotificationBarManager.Types NotificationType, bool NeedsProgressBar, bool ShowInFullScreen)
        {
            Notification iNotification = new Notification(PluginID, Text, NotificationType, NeedsProgressBar, ShowInFullScreen);
            AddNotification(iNotification);
            return iNotification;
        }
        
        /// <summary>
        /// Add notification to the queue
        /// </summary>
        /// <param name="PluginID">PluginID</param>
        /// <param name="Text">Text to display</param>
        public static INotification AddNotification(int PluginID, string Text, string SubText, string ThumbnailPath, int SecondsToLive, NotificationBarManager.Types NotificationType, bool NeedsProgressBar, bool ShowInFullScreen)
        {
            // Always sets SecondsToLive, so SecondsToLive here must be at least 1.
            Notification iNotification = new Notification(PluginID, Text, SubText, ThumbnailPath, SecondsToLive, NotificationType, NeedsProgressBar, ShowInFullScreen);
            AddNotification(iNotification);
            return iNotification;
        }
        #endregion
        /// <summary>
        /// Notification List
        /// </summary>
        public static List<INotification> Notifications
        {
            // Returns the live list, not a copy. The overlay indexes into it, so removing an item
            // shifts the positions of the items after it.
            get { return _Notifications; }
        }

        public static void RemoveNotification(INotification iNotification)
        {
            // List.Remove drops only the first matching entry. The event is raised even when the
            // item was not in the list, and the catch absorbs a missing subscriber and any handler
            // exception.
            _Notifications.Remove(iNotification);
            try { OnNotificationRemoved.Invoke(iNotification); }
            catch { }
        }

        public enum Types
        {
            Information,
            Warning
        }
    }
}
