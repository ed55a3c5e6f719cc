/*
 * Polls the connection state every 15 seconds through the wininet InternetGetConnectedState call
 * and keeps at most one warning notification queued while offline. When the connection returns,
 * the warning is marked for removal and the overlay drops it at its next showing. The manager's
 * removal event then clears the held reference, so a later outage can add a new warning.
 */
using System.Runtime.InteropServices;
using System.Timers;

namespace MPNotificationBar.Generals.Controls
{
    public class InternetAccess
    {
        const int _pluginID = 0;

        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

        System.Timers.Timer _CheckTimer = new System.Timers.Timer(15000);
        INotification _Notification;

        public InternetAccess()
        {
            _CheckTimer.Elapsed += new ElapsedEventHandler(_CheckTimer_Elapsed);
            _CheckTimer.Enabled = true;
            _CheckTimer.Start();
            NotificationBarManager.OnNotificationRemoved += new NotificationBarManager.NotificationRemoved(NotificationBarManager_OnNotificationRemoved);
        }

        void NotificationBarManager_OnNotificationRemoved(INotification iNotification)
        {
            if (_Notification == iNotification)
            {
                _Notification = null;
            }
        }
        private void _CheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!IsConnectedToInternet())
            {
                // Null means no warning is held, so repeated failed checks add only one.
                if (_Notification == null)
                {
                    _Notification = NotificationBarManager.AddNotification(_pluginID, "No internet access", NotificationBarManager.Types.Warning);
                }
            }
            else
            {
                if (_Notification != null)
                {
                    _Notification.Remove = true;
                }
            }
        }

        public static bool IsConnectedToInternet()
        {
            int Desc;
            return InternetGetConnectedState(out Desc, 0);
        }
    }
}
