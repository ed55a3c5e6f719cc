/*
 * Drives the connectivity watcher by calling its private timer handler directly through
 * reflection, switching Host's reported connection between calls. It checks that an outage
 * produces exactly one warning, which is marked for removal on the first check after the
 * connection returns.
 */
using System.Reflection;

using MPNotificationBar.Generals.Controls;
using Xunit;

namespace MPNotificationBar.Tests
{
	public class InternetAccessTests
	{
		[Fact]
		public void AnOutageQueuesOneWarningThatIsFlaggedOnceOnlineAgain()
		{
			Host.Reset();
			// Queued first, so that the warning's add doesn't wait on the overlay's first showing.
			NotificationBarManager.AddNotification(7, "Queued before", NotificationBarManager.Types.Information);
			InternetAccess watcher = new InternetAccess();
			MethodInfo tick = typeof(InternetAccess).GetMethod("_CheckTimer_Elapsed", BindingFlags.Instance | BindingFlags.NonPublic);

			Host.Connected(false);
			// Two offline checks in a row still leave a single warning.
			tick.Invoke(watcher, new object[] { null, null });
			tick.Invoke(watcher, new object[] { null, null });
			Host.Connected(true);
			INotification warning = Assert.Single(NotificationBarManager.Notifications, n => n.Text == "No internet access");
			Assert.Equal(0, warning.PluginID);
			Assert.Equal(NotificationBarManager.Types.Warning, warning.NotificationType);
			Assert.False(warning.Remove);

			// The first check while online flags the warning for removal.
			tick.Invoke(watcher, new object[] { null, null });
			Assert.True(warning.Remove);
			Host.Reset();
		}
	}
}
