/*
 * Exercises the bar end to end through the shared Host. Each test resets it, queues notifications,
 * then draws frames until an expected text appears or a time limit passes, and checks the strings
 * Host reports. Host.Draw yields "draws nothing" when the bar is hidden. Otherwise it yields
 * "draws: " followed by the icon, the text with progress in parentheses, and the sub-text,
 * separated by " | ". Timings rely on the bar moving to its next item about once per Cycle.
 */
using System.IO;

using MediaPortal.GUI.Library;
using Xunit;

namespace MPNotificationBar.Tests
{
	public class GUIManagerTests
	{
		/// <summary>
		/// One cycle interval of the bar, and some slack, in seconds.
		/// </summary>
		const double Cycle = 7;

		static INotification Add(string text)
		{
			// Uses plug-in 7 and the three-argument overload, so items carry no flags and show
			// only outside fullscreen video.
			return NotificationBarManager.AddNotification(7, text, NotificationBarManager.Types.Information);
		}

		/// <summary>
		/// Two seconds is enough for a freshly reset bar to show its first item; waiting for a
		/// later item needs Cycle.
		/// </summary>
		static string Shows(string text, double seconds = 2)
		{
			return Host.DrawUntil(drawn => drawn.Contains(text), seconds);
		}

		[Fact]
		public void TheBarLoadsOnlyFromASkinThatHoldsIt()
		{
			Host.Reset();
			Assert.True(Host.Loaded);
			Add("Skin test");
			Assert.Contains("Skin test", Shows("Skin test"));

			// An empty temporary folder serves as a skin without the bar.
			string bare = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bare-skin")).FullName;
			GUIGraphicsContext.Skin = bare;
			// Reactivating window 0 reloads the overlay from the current skin. On the bare skin
			// nothing draws, and back on Host.Skin the queued item returns within one cycle.
			GUIWindowManager.ActivateWindow(0);
			Assert.Equal("draws nothing", Host.Draw());
			GUIGraphicsContext.Skin = Host.Skin;
			GUIWindowManager.ActivateWindow(0);
			Assert.Contains("Skin test", Shows("Skin test", Cycle));

			// An overlay started on a skin without the bar loads nothing, registers no layer and leaves
			// later notifications to the loaded one.
			GUILayerManager.UnRegisterLayer(Host.Overlay);
			GUIGraphicsContext.Skin = bare;
			Assert.False(new GUIManager().Init());
			Assert.Equal("draws nothing", Host.Draw());
			GUIGraphicsContext.Skin = Host.Skin;
			// Restores the loaded overlay's layer so later notifications are drawn again.
			GUILayerManager.RegisterLayer(Host.Overlay, GUILayerManager.LayerType.Topbar1);
			Host.Reset();
			Add("Queued after");
			Assert.Contains("Queued after", Shows("Queued after"));
		}

		[Fact]
		public void TheShownItemsIconTextSubTextAndProgressAreDrawn()
		{
			Host.Reset();
			// The eight-argument form takes text, sub-text, an empty image, 60 seconds to live,
			// Warning, then two flags. With the first flag set, the text carries a percentage
			// starting at 0%.
			INotification warning = NotificationBarManager.AddNotification(7, "Disk full", "1 GB left", "", 60, NotificationBarManager.Types.Warning, true, false);
			Assert.EndsWith("Warning.png | Disk full (0%) | 1 GB left", Shows("Disk full"));
			warning.Progress = 42;
			// Progress and text changes show on the very next draw, with no cycle in between.
			Assert.Contains("| Disk full (42%) |", Host.Draw());
			warning.Text = "Disk nearly full";
			Assert.Contains("| Disk nearly full (42%) |", Host.Draw());

			Host.Reset();
			Add("Saved");
			Assert.Contains("Notification.png | Saved", Shows("Saved"));

			Host.Reset();
			NotificationBarManager.AddNotification(7, "Cover", "", "/covers/album.png", 60, NotificationBarManager.Types.Warning, false, false);
			// A non-empty image path replaces the type's icon at the start of the drawn string.
			Assert.StartsWith("draws: /covers/album.png | Cover", Shows("Cover"));
		}

		[Fact]
		public void TheBarCyclesShowsARemovedItemOnceMoreAndHidesWhenEmpty()
		{
			Host.Reset();
			INotification first = Add("First");
			INotification second = Add("Second");
			INotification third = Add("Third");
			Assert.Contains("First", Shows("First"));

			second.Remove = true;
			// Waits until the removed item leaves the list, yet the next draw still shows it once
			// more.
			Host.DrawUntil(drawn => !NotificationBarManager.Notifications.Contains(second), Cycle);
			Assert.Contains("Second", Host.Draw());
			Assert.Equal(new[] { first, third }, NotificationBarManager.Notifications);
			// The item that followed the removed one comes next.
			Assert.Contains("Third", Shows("Third", Cycle));

			NotificationBarManager.RemoveNotification(first);
			NotificationBarManager.RemoveNotification(third);
			// With the list empty the bar hides; Cycle + 2 allows the item on screen to finish its
			// cycle first.
			Assert.Equal("draws nothing", Host.DrawUntil(drawn => drawn == "draws nothing", Cycle + 2));
		}

		[Fact]
		public void InFullscreenVideoOnlyItemsThatAskForItAreDrawn()
		{
			Host.Reset();
			Add("Windowed");
			Assert.Contains("Windowed", Shows("Windowed"));
			GUIGraphicsContext.IsFullScreenVideo = true;
			// An item without the fullscreen flag is hidden at once when fullscreen video starts.
			Assert.Equal("draws nothing", Host.Draw());

			// The last flag asks for the item to be drawn in fullscreen video.
			INotification fullscreen = NotificationBarManager.AddNotification(7, "Fullscreen", NotificationBarManager.Types.Information, false, true);
			INotification alsoWindowed = Add("Also windowed");
			Assert.Contains("Fullscreen", Shows("Fullscreen", Cycle));
			// The next cycle reaches "Also windowed" and passes it over.
			Assert.Contains("Fullscreen", Host.DrawUntil(drawn => !drawn.Contains("Fullscreen"), Cycle));

			// Dropping the last item leaves nothing to draw in fullscreen.
			fullscreen.Remove = true;
			NotificationBarManager.RemoveNotification(alsoWindowed);
			Assert.Equal("draws nothing", Host.DrawUntil(drawn => drawn == "draws nothing", Cycle));
			// Only this test leaves fullscreen video switched on, so it resets before ending.
			Host.Reset();
		}
	}
}
