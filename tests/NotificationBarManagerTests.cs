/*
 * Checks the manager's queue and its added and removed events, plus a Notification's own progress
 * event and expiry. Notification is constructed directly where no bar is involved.
 */
using System.Collections.Generic;
using System.Threading;

using Xunit;

namespace MPNotificationBar.Tests
{
	public class NotificationBarManagerTests
	{
		[Fact]
		public void AddNumbersAndQueuesInOrderAndRemoveDropsTheItem()
		{
			Host.Reset();
			List<INotification> added = new List<INotification>(), removed = new List<INotification>();
			// The events are static, so the handlers are removed in finally; otherwise they would
			// keep collecting adds and removes from later tests.
			NotificationBarManager.NotificationAdded onAdded = added.Add;
			NotificationBarManager.NotificationRemoved onRemoved = removed.Add;
			NotificationBarManager.OnNotificationAdded += onAdded;
			NotificationBarManager.OnNotificationRemoved += onRemoved;
			try
			{
				INotification first = NotificationBarManager.AddNotification(7, "first", NotificationBarManager.Types.Information);
				INotification second = NotificationBarManager.AddNotification(7, "second", NotificationBarManager.Types.Warning, true);
				// IDs count up by one per add.
				Assert.Equal(first.NotificationID + 1, second.NotificationID);
				Assert.Equal(new[] { first, second }, NotificationBarManager.Notifications);
				// OnNotificationAdded fires once per add, in call order.
				Assert.Equal(new[] { first, second }, added);

				NotificationBarManager.RemoveNotification(first);
				Assert.Equal(new[] { second }, NotificationBarManager.Notifications);
				Assert.Equal(new[] { first }, removed);
			}
			finally
			{
				NotificationBarManager.OnNotificationAdded -= onAdded;
				NotificationBarManager.OnNotificationRemoved -= onRemoved;
			}
		}

		[Fact]
		public void SettingProgressRaisesProgressChanged()
		{
			Notification notification = new Notification(7, "Copying", NotificationBarManager.Types.Information, true);
			object sender = null;
			// The handler records the sender, to show that the notification itself raises the
			// event.
			notification.ProgressChanged += (source, e) => sender = source;
			notification.Progress = 42;
			Assert.Same(notification, sender);
		}

		[Fact]
		public void SecondsToLiveSetsRemoveOnceTheyAreUp()
		{
			// One second to live; the 1.5-second sleep leaves slack for the expiry to take effect.
			Notification notification = new Notification(7, "Saved", "", "", 1, NotificationBarManager.Types.Information, false, false);
			Assert.False(notification.Remove);
			Thread.Sleep(1500);
			Assert.True(notification.Remove);
		}
	}
}
