using System;
using System.IO;
using System.Linq;
using System.Threading;

using MediaPortal.GUI.Library;
using Xunit;

// The queue, the overlay and the host's layers are one per process, as in the host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MPNotificationBar.Tests
{
	/// <summary>
	/// Plays the host for the tests: one overlay loaded on the shipped skin, a renderer whose
	/// console lines are kept, and the route table that the internet watchers read.
	/// </summary>
	static class Host
	{
		public static readonly string Skin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skin", "Default");
		public static readonly string RouteTable = Path.GetTempFileName();
		public static readonly StringWriter Screen = new StringWriter();
		public static readonly GUIManager Overlay;
		public static readonly bool Loaded;

		static Host()
		{
			Connected(true);
			Environment.SetEnvironmentVariable("WININET_ROUTE_TABLE", RouteTable);
			Console.SetOut(Screen);
			GUIGraphicsContext.Skin = Skin;
			Overlay = new GUIManager();
			Loaded = Overlay.Init();
			Overlay.PreInit();
		}

		public static void Connected(bool connected)
		{
			File.WriteAllText(RouteTable, "Iface\tDestination\tGateway\neth0\t" + (connected ? "00000000" : "0000FEA9") + "\t00000000\n");
		}

		public static void Reset()
		{
			NotificationBarManager.Notifications.Clear();
			GUIGraphicsContext.IsFullScreenVideo = false;
		}

		/// <summary>
		/// Draws frames, 25 a second, until done holds for what is drawn or the seconds are up, and
		/// returns what is drawn then.
		/// </summary>
		public static string DrawUntil(Func<string, bool> done, double seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			string drawn;
			do
			{
				GUILayerManager.Render(0.04f);
				Thread.Sleep(40);
				drawn = Screen.ToString().Split('\n').Select(line => line.Trim()).Last(line => line.Length > 0);
			}
			while (!done(drawn) && DateTime.Now < end);
			return drawn;
		}

		public static string Draw()
		{
			return DrawUntil(drawn => true, 0);
		}
	}
}
