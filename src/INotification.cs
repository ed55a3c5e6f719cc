using System;
using System.Linq;

namespace MPNotificationBar
{
    #region Interface
    /// <summary>
    /// Contract for queued items. AddNotification overwrites NotificationID.
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// NotificationID (Will be set accordingly to what number the notification gets
        /// </summary>
        int NotificationID { get; set; }
        /// <summary>
        /// Text and SubText are expected to be non-null, because the overlay reads SubText.Length.
        /// </summary>
        string Text { get; set; }
        string SubText { get; set; }
        /// <summary>
        /// Progress Percent
        /// </summary>
        short Progress { get; set; }

        /// <summary>
        /// The overlay refreshes the item on screen when a change comes from any notification with
        /// the same PluginID.
        /// </summary>
        int PluginID { get; set; }
        /// <summary>
        /// Using progress bar in the notification
        /// </summary>
        bool IsUsingProgressBar { get; set; }
        /// <summary>
        /// Remove this notification from the queue
        /// </summary>
        bool Remove { get; set; }
        /// <summary>
        /// Notification Type
        /// </summary>
        NotificationBarManager.Types NotificationType { get; set; }

        /// <summary>
        /// The overlay subscribes to both events when the item is queued. Notification raises
        /// ProgressChanged on every Progress set, and ContentChanged on every set of Text, SubText,
        /// ThumbnailPath or NotificationType.
        /// </summary>
        event EventHandler ProgressChanged;
        event EventHandler ContentChanged;
        /// <summary>
        /// Seconds this notification should be visable.
        /// </summary>
        int SecondsToLive { get; set; }
        /// <summary>
        /// Determines if the Notification should show in fullscreen
        /// </summary>
        bool ShowInFullScreen { get; set; }
        /// <summary>
        /// If image is wanted the path to the image
        /// </summary>
        string ThumbnailPath { get; set; }
    }
    #endregion
}
