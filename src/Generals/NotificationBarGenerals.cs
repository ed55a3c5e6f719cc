/*
 * Constructing it starts the internet access monitor.
 */
namespace MPNotificationBar.Generals
{
    public class NotificationBarGenerals
    {
        public NotificationBarGenerals()
        {
            new MPNotificationBar.Generals.Controls.InternetAccess();
        }
    }
}
