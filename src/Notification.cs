/*
 * Holds one queued notification's content and raises the change events the overlay uses to refresh
 * the bar. Constructors write the fields directly, so no event fires while an item is built.
 * Setting SecondsToLive starts a countdown timer that marks the item for removal when it elapses,
 * and the overlay drops the item the next time it shows it.
 */
using System;
using System.Linq;

namespace MPNotificationBar
{
    /// <summary>
    /// Notification
    /// </summary>
    public class Notification : INotification
	{
        /// <summary>
        /// Text fields start empty rather than null because the overlay reads the Length of SubText
        /// and ThumbnailPath.
        /// </summary>
        private string _Text = "";
        private string _SubText = "";
        private short _Progress;
        private bool _RemoveNotification;  
        private int _PluginID;
        private bool _NeedsProgressBar;
        private NotificationBarManager.Types _NotificationType;
        private int _NotificationID;
        /// <summary>
        /// Created on the first SecondsToLive set; while null the item never expires on its own.
        /// </summary>
        private System.Timers.Timer _SecondsToLiveTimer;
        private bool _ShowInFullScreen;
        private string _ThumbnailPath = "";
        public event EventHandler ProgressChanged;
        public event EventHandler ContentChanged;

        #region Constructors
        /// <summary>
        /// Each constructor chains to the shorter one, so the fields are filled step by step.
        /// </summary>
        public Notification(int PluginID)
        {
            _PluginID = PluginID;
        }

        public Notification(int PluginID, string Text, NotificationBarManager.Types NotificationType)
            : this(PluginID)
        {
            _Text = Text;
            _NotificationType = NotificationType;
        }

        public Notification(int PluginID, string Text, NotificationBarManager.Types NotificationType, bool NeedsProgressBar)
            : this(PluginID, Text, NotificationType)
        {
            _NeedsProgressBar = NeedsProgressBar;
        }

        public Notification(int PluginID, string Text, NotificationBarManager.Types NotificationType, bool NeedsProgressBar, bool ShowInFullScreen)
            : this(PluginID, Text, NotificationType, NeedsProgressBar)
        {
            _ShowInFullScreen = ShowInFullScreen;
        }

        public Notification(int PluginID, string Text, string SubText, string ThumbnailPath, int SecondsToLive, NotificationBarManager.Types NotificationType, bool NeedsProgressBar, bool ShowInFullScreen)
            : this(PluginID, Text, NotificationType, NeedsProgressBar, ShowInFullScreen)
        {
            _SubText = SubText;
            _ThumbnailPath = ThumbnailPath;
            // Uses the property, not the field, so the expiry timer is created and started here.
            this.SecondsToLive = SecondsToLive;
        }
        #endregion
        #region Properties

        /// <summary>
        /// NotificationID. Set Automatically
        /// </summary>
        public int NotificationID
        {
            get { return _NotificationID; }
            set { _NotificationID = value; }
        }
        /// <summary>
        /// Notification Text
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                // Invoke on an event with no subscribers throws; the empty catch swallows that and
                // any exception from a handler, so the set always completes.
                try { ContentChanged.Invoke(this, EventArgs.Empty); }
                catch { }
            }
        }
        /// <summary>
        /// Notification Secondery Text
        /// </summary>
        public string SubText
        {
            get { return _SubText; }
            set
            {
                _SubText = value;
                try { ContentChanged.Invoke(this, EventArgs.Empty); }
                catch { }
            }
        }
        /// <summary>
        /// Progress Percent
        /// </summary>
        public short Progress
        {
            get { return _Progress; }
            set
            {
                _Progress = value;
                // Progress is not range-checked; the overlay prints it as is, followed by a
                // percent sign.
                try { ProgressChanged.Invoke(this, EventArgs.Empty); }
                catch { }
            }
        }
        /// <summary>
        /// PluginID
        /// </summary>
        public int PluginID
        {
            get { return _PluginID; }
            set { _PluginID = value; }
        }
        /// <summary>
        /// If True, the progress percent is shown 
        /// after the Text
        /// </summary>
        public bool IsUsingProgressBar
        {
            get { return _NeedsProgressBar; }
            set { _NeedsProgressBar = value; }
        }
        /// <summary>
        /// If true, Remove the notification from the queue
        /// </summary>
        public bool Remove
        {
            // Only a flag: the item stays queued until the overlay shows it once more and calls
            // RemoveNotification.
            get { return _RemoveNotification; }
            set
            {
                _RemoveNotification = value;
            }
        }
        public NotificationBarManager.Types NotificationType
        {
            get { return _NotificationType; }
            set
            {
                _NotificationType = value;
                try { ContentChanged.Invoke(this, EventArgs.Empty); }
                catch { }
            }
        }
        /// <summary>
        /// Reads whole seconds back from the timer interval, e.g. a set of 10 gives 10000 ms and
        /// reads 10; 0 when no timer exists.
        /// </summary>
        public int SecondsToLive
        {
            get
            {
                if (_SecondsToLiveTimer != null)
                {
                    return (int)(_SecondsToLiveTimer.Interval / 1000);
                }
                return 0;
            }
            set
            {
                if (_SecondsToLiveTimer == null)
                {
                    // The interval is in milliseconds; a value of 0 or less gives an interval that
                    // System.Timers.Timer rejects with an exception.
                    _SecondsToLiveTimer = new System.Timers.Timer(value * 1000);
                    _SecondsToLiveTimer.Elapsed += new System.Timers.ElapsedEventHandler(_SecondsToLiveTimer_Elapsed);
                    _SecondsToLiveTimer.Enabled = true;
                    _SecondsToLiveTimer.Start();
                }
                else
                {
                    // Setting again restarts the countdown from the new value instead of adding to
                    // the time left.
                    _SecondsToLiveTimer.Stop();
                    _SecondsToLiveTimer.Interval = value * 1000;
                    _SecondsToLiveTimer.Start();
                }
            }
        }

        public bool ShowInFullScreen
        {
            get
            {
                return _ShowInFullScreen;
            }
            set
            {
                _ShowInFullScreen = value;
            }
        }

        public string ThumbnailPath
        {
            get
            {
                return _ThumbnailPath;
            }
            set
            {
                _ThumbnailPath = value;
                try { ContentChanged.Invoke(this, EventArgs.Empty); }
                catch { }
            }
        }
        #endregion

        /// <summary>
        /// Stopping the timer makes it fire once; setting Remove raises no event, so the bar
        /// changes only at the next cycle switch.
        /// </summary>
        void _SecondsToLiveTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _SecondsToLiveTimer.Stop();
            this.Remove = true;
        }
    }
}
