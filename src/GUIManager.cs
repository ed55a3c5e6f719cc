/*
 * Draws a notification bar as a top overlay layer that cycles through the shared
 * NotificationBarManager queue. Init loads the bar's controls from NotificationBarXml in the
 * current skin folder. The bar registers as a layer and runs its cycle timer only when that file
 * exists, and window changes repeat this check after a skin switch. Each queued item gets its
 * change events hooked; the six-second timer moves the shown index, and SwitchNotification fills
 * the three controls through UpdateContent. Each frame the render loop asks ShouldRenderLayer,
 * which settles show or hide at most once a second and queues the matching animation.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using MediaPortal.GUI.Library;

namespace MPNotificationBar
{
	/// <summary>
	/// Notification bar overlay window
	/// </summary>
	public class GUIManager : GUIInternalOverlayWindow, ISetupForm, IRenderLayer
	{
		const int _windowID = 99207;

		#region Vars
		/// <summary>
		/// Bound to the controls with IDs 1, 2 and 3 in the skin file when Load runs.
		/// </summary>
		[SkinControlAttribute(1)] 
		protected GUIImage _NotificationImage = null;

		[SkinControlAttribute(2)] 
		protected GUILabelControl _Text = null;

		[SkinControlAttribute(3)] 
		protected GUITextControl _SubText = null;	
		/// <summary>
		/// Index into NotificationBarManager.Notifications of the item on display; being static it
		/// is shared by every instance. It starts at 0, so the first switch raises it to 1 and,
		/// with one item queued, wraps back to 0.
		/// </summary>
		private static short _ShowNumber = 0;
		/// <summary>
		/// Index used by the previous switch; -1 matches no valid index, so the next switch always
		/// counts as a change.
		/// </summary>
		private static short _LastShowNumber = -1;
		private System.Timers.Timer _UpdateTimer = new System.Timers.Timer();
		private double _UpdateTimerNotificationInterval = 6000; //Interval in ms
		/// <summary>
		/// Together with _updateTime this caches the last decision of ShouldRenderLayer so it is
		/// made again at most once per second.
		/// </summary>
		private bool _lastStatus = false;
		private DateTime _updateTime = DateTime.Now;
		private string _PreviousSkin = "";
		/// <summary>
		/// Last state passed to OnUpdateState, so an animation is queued only when visibility
		/// flips.
		/// </summary>
		private bool _didRenderLastTime;
		private bool _showBar = false;
		/// <summary>
		/// True only while the current skin has NotificationBar.xml; it gates the immediate showing
		/// of a first notification.
		/// </summary>
		private bool _SkinSupported = false;
		private string skinFolderPath;
		#endregion
		public GUIManager()
		{
			// The handler hooks each added item's change events, so later edits to an item refresh
			// the bar.
			NotificationBarManager.OnNotificationAdded += new NotificationBarManager.NotificationAdded(NotificationBarManager_OnNotificationAdded);
		}
		private void NotificationBarManager_OnNotificationAdded(INotification iNotification)
		{
			// Both handlers refresh only when the changed item has the same PluginID as the item
			// on display, so a match is by plugin, not by instance.
			iNotification.ProgressChanged += new EventHandler(iNotification_ProgressChanged);
			iNotification.ContentChanged += new EventHandler(iNotification_ContentChanged);
			
			// Only a notification added to an empty queue is shown at once, and only when the skin
			// holds the bar. Later ones wait for the cycle timer. The sleep blocks the thread that
			// called AddNotification.
			if (NotificationBarManager.Notifications.Count == 1 && _SkinSupported)
			{
				_showBar = true;
				System.Threading.Thread.Sleep(1000);
				SwitchNotification();
			}
		}
	
		/// <summary>
		/// Runs on a timer thread each interval: it advances to the next item, or hides the bar
		/// once the queue is empty.
		/// </summary>
		private void _UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
			if (NotificationBarManager.Notifications.Count > 0)
			{
				SwitchNotification();
			}
			else
			{
				_showBar = false;
			}
		}
	
		private void iNotification_ProgressChanged(object sender, EventArgs e)
		{
			INotification iNotification = sender as INotification;
			//Refresh the Notification if IDs are the same
			if (NotificationBarManager.Notifications[_ShowNumber].PluginID == iNotification.PluginID)
			{
				UpdateContent();
			}
		}

		private void iNotification_ContentChanged(object sender, EventArgs e)
		{
			INotification iNotification = sender as INotification;
			//Refresh the Notification if IDs are the same
			if (NotificationBarManager.Notifications[_ShowNumber].PluginID == iNotification.PluginID)
			{
				UpdateContent();
			}
		}

		/// <summary>
		/// Advances the index with wraparound, e.g. with 3 items index 2 becomes 3 and wraps to 0.
		/// </summary>
		private void SwitchNotification()
		{
			_ShowNumber++;
			if (_ShowNumber >= NotificationBarManager.Notifications.Count)
			{
				_ShowNumber = 0;
			}
			//This runs if we are in fullscreen playback
			if (GUIGraphicsContext.IsFullScreenVideo)
			{
                // In fullscreen video only items marked ShowInFullScreen may be shown. Example:
                // items [no, yes, no] with the index advanced to 2: the forward loop finds nothing
                // and the second loop picks 1.
                int _ContentFullscreenCount = NotificationBarManager.Notifications.Where(i => i.ShowInFullScreen == true).Count();
				//Only run this if there is notifications that shows in fullscreen
				if (_ContentFullscreenCount > 0)
				{
					bool HasSet = false;
                    //Find next notification ShowInFullscreen=True from current notification and forward
					for (int i = _ShowNumber; i < NotificationBarManager.Notifications.Count; i++)
					{
						if (NotificationBarManager.Notifications[i].ShowInFullScreen == true)
						{
                            _ShowNumber = (short)i;
							HasSet = true;
							break;
						}
					}
					if (!HasSet)
					{
                        //Find next notification ShowInFullscreen=True from beginning
						for (int i = 0; i < _ShowNumber; i++)
						{
                            if (NotificationBarManager.Notifications[i].ShowInFullScreen == true)
							{
                                _ShowNumber = (short)i;
								break;
							}
						}
					}
				}
			}
			// The controls are hidden only when the index moved; refreshing the same item keeps it
			// on screen.
			if (_ShowNumber != _LastShowNumber)
			{
				//Do not show notification bar until all info is updated.
				_NotificationImage.Visible = false;
				_Text.Visible = false;
				_SubText.Visible = false;
			}
			//Update Content
			UpdateContent();

			//Showbar
			if (!_showBar)
			{
				_showBar = true;
			}

			//Values has been set, Let notificationbar to show up now
			_NotificationImage.Visible = true;
			_Text.Visible = true;
			// SubText is only switched on here, never off, so it is shown only if non-empty after
			// a change of item.
			if (NotificationBarManager.Notifications[_ShowNumber].SubText.Length > 0)
			{
				_SubText.Visible = true;
			}
			// Recorded before any removal, so a plain refresh of the same item skips the hide
			// step.
			_LastShowNumber = _ShowNumber;

			//Remove noti if needed
			if (NotificationBarManager.Notifications[_ShowNumber].Remove)
			{
				// An expired item gets one final showing and is then dropped. The index steps back
				// (from the first item, to the last), so the next switch lands on the item that
				// followed and counts as a change.
				NotificationBarManager.RemoveNotification(NotificationBarManager.Notifications[_ShowNumber]);
				// E.g. items [A, B, C] with A shown and expired: two remain, the index goes to -1
				// and is reset to 1; the next switch wraps to 0, which is B.
				if (--_ShowNumber < 0)
					_ShowNumber = (short)Math.Max(NotificationBarManager.Notifications.Count - 1, 0);
				_LastShowNumber = -1;
			}
		}

		/// <summary>
		/// Fills the controls from the item at _ShowNumber: its own thumbnail if set, else
		/// Warning.png or Notification.png from the skin's media\NotificationBar folder.
		/// </summary>
		private void UpdateContent()
		{

			if (NotificationBarManager.Notifications[_ShowNumber].ThumbnailPath.Length > 0)
			{
				_NotificationImage.FileName = NotificationBarManager.Notifications[_ShowNumber].ThumbnailPath;
			}
			else
			{
                skinFolderPath = string.Format(@"{0}\media\NotificationBar\", GUIGraphicsContext.Skin);

				if (NotificationBarManager.Notifications[_ShowNumber].NotificationType == NotificationBarManager.Types.Warning)
				{
					_NotificationImage.FileName = Path.Combine(skinFolderPath, "Warning.png");
				}
				else
				{
					_NotificationImage.FileName = Path.Combine(skinFolderPath, "Notification.png");
				}
			}
			_Text.Label = NotificationBarManager.Notifications[_ShowNumber].Text;
			_SubText.Label = NotificationBarManager.Notifications[_ShowNumber].SubText;
			
			// E.g. Text "Downloading" with Progress 40 shows "Downloading (40%)".
			if (NotificationBarManager.Notifications[_ShowNumber].IsUsingProgressBar)
			{
				_Text.Label += " (" + NotificationBarManager.Notifications[_ShowNumber].Progress + "%)";
			}
		}

		#region ISetupForm Members

		public string PluginName()
		{
			return "MPNotificationBar";
		}

		public string Description()
		{
			return "MP Notification Bar";
		}

		public string Author()
		{
			return "BrilaLia";
		}

		public void ShowPlugin()
		{
			System.Windows.Forms.MessageBox.Show("Nothing to configure");
		}

		public bool CanEnable()
		{
			return true;
		}

		public int GetWindowId()
		{
			return _windowID;
		}

		public bool DefaultEnabled()
		{
			return true;
		}

		public bool HasSetup()
		{
			return false;
		}

		/// <summary>
		/// Returning false keeps the plugin off the home screen; every out string is set empty.
		/// </summary>
		public bool GetHome(out string strButtonText, out string strButtonImage,
			out string strButtonImageFocus, out string strPictureImage)
		{
			strButtonText = string.Empty;
			strButtonImage = string.Empty;
			strButtonImageFocus = string.Empty;
			strPictureImage = string.Empty;
			return false;
		}

		#endregion
		
			
	
		#region GUIWindow Members
		/// <summary>
		/// The setter ignores assignments, so the ID stays fixed.
		/// </summary>
		public override int GetID
		{
			get
			{
				return _windowID;
			}
			set
			{

			}
		}
		#endregion
	
		/// <summary>
		/// Returns false when the skin has no NotificationBar.xml, in which case the layer is
		/// unregistered and the timer stays off.
		/// </summary>
		public override bool Init()
		{

			bool bResult = false;

			_UpdateTimer.Interval = _UpdateTimerNotificationInterval;
			_UpdateTimer.Elapsed += new System.Timers.ElapsedEventHandler(_UpdateTimer_Elapsed);
			_UpdateTimer.AutoReset = true;
			// Both activation and deactivation go to one handler, which acts only when the skin
			// name has changed.
			GUIWindowManager.OnDeActivateWindow += new GUIWindowManager.WindowActivationHandler(GUIWindowManager_OnWindowChanged);
			GUIWindowManager.OnActivateWindow += new GUIWindowManager.WindowActivationHandler(GUIWindowManager_OnWindowChanged);

			// Remembered so GUIWindowManager_OnWindowChanged can spot a later skin change.
			_PreviousSkin = GUIGraphicsContext.Skin;
			if (File.Exists(GUIGraphicsContext.Skin + @"\NotificationBar.xml"))
			{
				bResult = Load(GUIGraphicsContext.Skin + @"\NotificationBar.xml");
				GUILayerManager.RegisterLayer(this, GUILayerManager.LayerType.Topbar1);
				_SkinSupported = true;
				_UpdateTimer.Enabled = true;
			}
			else
			{
				_UpdateTimer.Enabled = false;
				_SkinSupported = false;
				_showBar = false;
				GUILayerManager.UnRegisterLayer(this);
			}

			//Invoke all processes that has Static class that needs to run in background process.
			new MPNotificationBar.Generals.NotificationBarGenerals();

			return bResult;
		}
		/// <summary>
		/// Unlike Init, a successful reload here also sets _showBar; with an empty queue the next
		/// timer tick clears it again.
		/// </summary>
		private void GUIWindowManager_OnWindowChanged(int windowId)
		{
			if (GUIGraphicsContext.Skin != _PreviousSkin)
			{
				_PreviousSkin = GUIGraphicsContext.Skin;
				if (File.Exists(GUIGraphicsContext.Skin + @"\NotificationBar.xml"))
				{
					Load(GUIGraphicsContext.Skin + @"\NotificationBar.xml");
					GUILayerManager.RegisterLayer(this, GUILayerManager.LayerType.Topbar1);
					_showBar = true;
					_SkinSupported = true;
					_UpdateTimer.Enabled = true;
				}
				else
				{
					_UpdateTimer.Enabled = false;
					_SkinSupported = false;
					_showBar = false;
					GUILayerManager.UnRegisterLayer(this);
				}
			}
		}
		private bool ShouldShowNotificationBar()
		{
			if (GUIGraphicsContext.IsFullScreenVideo)
			{
				// The count check keeps the lookup in range after items have been removed.
				if (NotificationBarManager.Notifications.Count > _ShowNumber && NotificationBarManager.Notifications[_ShowNumber].ShowInFullScreen)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		public override void PreInit()
		{
			base.PreInit();
			AllocResources();
		}
		public override bool SupportsDelayedLoad
		{
			get { return false; }
		}
		/// <summary>
		/// Queues the visible or hidden animation only on a change, so repeated calls with the same
		/// value do nothing.
		/// </summary>
		void OnUpdateState(bool render)
		{
			if (_didRenderLastTime != render)
			{
				_didRenderLastTime = render;
				if (render)
					QueueAnimation(AnimationType.Visible);
				else
					QueueAnimation(AnimationType.Hidden);
			}
		}

		#region IRenderLayer

		/// <summary>
		/// Within a second of the last decision it repeats that decision, keeping the layer alive
		/// while a hide animation plays; otherwise it samples _showBar, records it and starts the
		/// animation on change.
		/// </summary>
		public bool ShouldRenderLayer()
		{
			if (!ShouldShowNotificationBar())
			{
				return false;
			}

			// E.g. a false decision at t=0 keeps the layer rendering until t=1000 ms only while
			// the hidden animation runs.
			if ((DateTime.Now - _updateTime).TotalMilliseconds < 1000)
			{
				if (_lastStatus)
					return _lastStatus;
				else
					return IsAnimating(AnimationType.Hidden);
			}

			bool update = _showBar;
			_lastStatus = update;
			_updateTime = DateTime.Now;
			OnUpdateState(update);

			if (update)
				return update;
			else
				return IsAnimating(AnimationType.Hidden);
		}

		/// <summary>
		/// Skips drawing when the current item may not show in fullscreen, then draws the loaded
		/// controls.
		/// </summary>
		public void RenderLayer(float timePassed)
		{
			if (!ShouldShowNotificationBar())
			{
				return;
			}
			Render(timePassed);
		}
		#endregion
	}
}
