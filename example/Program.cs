/*
 * Stands in for the host: it sets the skin from the first argument, starts the overlay, then runs
 * a command loop on standard input until input ends. Each line splits at its first space into a
 * command and its argument. add, progress and remove drive the notification manager; fullscreen,
 * skin and wait drive the graphics context and rendering; list and setup print state. Nothing
 * renders between commands, so the bar only moves during wait.
 */
using System;
using System.IO;
using System.Threading;

using MediaPortal.GUI.Library;
using MPNotificationBar;

namespace Example
{
	/// <summary>
	/// Does the host's part: loads the notification bar as the host loads a window plug-in, then
	/// reads commands, one a line, from standard input (see README).
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			// The skin must be set before Init, which the tests show loads nothing on a skin
			// without the bar.
			GUIGraphicsContext.Skin = Path.GetFullPath(args[0]);
			GUIManager overlay = new GUIManager();
			// Init's result prints as True or False.
			Console.WriteLine("Init: " + overlay.Init());
			overlay.PreInit();

			INotification last = null;
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// The line is split at most once, so "add 7|Information|Hello world" keeps its
				// spaces in the argument, and a blank line yields an empty command.
				string[] words = line.Trim().Split(new[] { ' ' }, 2);
				string rest = words.Length > 1 ? words[1] : "";
				switch (words[0])
				{
					case "add":
						// Fields are pipe-separated: pluginID|type|text, optionally followed by
						// two flags, or all eight fields as
						// pluginID|type|text|flag|flag|sub-text|image|seconds. Any count other
						// than three to five takes the eight-field form.
						string[] fields = rest.Split('|');
						int pluginID = int.Parse(fields[0]);
						NotificationBarManager.Types type = (NotificationBarManager.Types)Enum.Parse(typeof(NotificationBarManager.Types), fields[1]);
						if (fields.Length == 3)
							last = NotificationBarManager.AddNotification(pluginID, fields[2], type);
						else if (fields.Length == 4)
							last = NotificationBarManager.AddNotification(pluginID, fields[2], type, bool.Parse(fields[3]));
						else if (fields.Length == 5)
							last = NotificationBarManager.AddNotification(pluginID, fields[2], type, bool.Parse(fields[3]), bool.Parse(fields[4]));
						else
							last = NotificationBarManager.AddNotification(pluginID, fields[2], fields[5], fields[6], int.Parse(fields[7]), type, bool.Parse(fields[3]), bool.Parse(fields[4]));
						break;
					case "progress":
						// progress and remove act on the notification returned by the latest add.
						last.Progress = short.Parse(rest);
						break;
					case "remove":
						last.Remove = true;
						break;
					case "list":
						// Prints from an array copy rather than enumerating the live collection.
						foreach (INotification notification in NotificationBarManager.Notifications.ToArray())
						{
							Console.WriteLine("{0}: plugin {1}, {2}, remove {3}: {4}", notification.NotificationID, notification.PluginID,
								notification.NotificationType, notification.Remove, notification.Text);
						}
						break;
					case "fullscreen":
						GUIGraphicsContext.IsFullScreenVideo = rest == "on";
						break;
					case "skin":
						GUIGraphicsContext.Skin = Path.GetFullPath(rest);
						// Activating window 0 again makes the overlay load from the new skin.
						GUIWindowManager.ActivateWindow(0);
						break;
					case "wait":
						// Renders one frame every 40 ms and passes 0.04 s as the elapsed time, so
						// "wait 2" draws about 50 frames.
						for (DateTime end = DateTime.Now.AddSeconds(double.Parse(rest)); DateTime.Now < end; Thread.Sleep(40))
						{
							GUILayerManager.Render(0.04f);
						}
						break;
					case "setup":
						string text, image, imageFocus, picture;
						bool home = overlay.GetHome(out text, out image, out imageFocus, out picture);
						Console.WriteLine("PluginName: {0}\nDescription: {1}\nAuthor: {2}\nCanEnable: {3}\nDefaultEnabled: {4}\nHasSetup: {5}\nGetWindowId: {6}\nGetHome: {7} \"{8}\" \"{9}\" \"{10}\" \"{11}\"",
							overlay.PluginName(), overlay.Description(), overlay.Author(), overlay.CanEnable(), overlay.DefaultEnabled(),
							overlay.HasSetup(), overlay.GetWindowId(), home, text, image, imageFocus, picture);
						overlay.ShowPlugin();
						break;
					case "":
						break;
					default:
						Console.WriteLine("unknown command: " + line);
						break;
				}
			}
		}
	}
}
