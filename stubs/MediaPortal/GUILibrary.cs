// Stand-in for the host's GUI library (namespace MediaPortal.GUI.Library), not the host itself: only
// the members that the notification bar calls, and the few that the host's side calls to load it,
// draw it and change windows. Its renderer draws into the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace MediaPortal.GUI.Library
{
	public enum AnimationType { Visible, Hidden }

	public interface ISetupForm
	{
		string PluginName();
		string Description();
		string Author();
		void ShowPlugin();
		bool CanEnable();
		int GetWindowId();
		bool DefaultEnabled();
		bool HasSetup();
		bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage);
	}

	public interface IRenderLayer
	{
		bool ShouldRenderLayer();
		void RenderLayer(float timePassed);
	}

	/// <summary>
	/// Binds a window's field to the skin control with this id when the window loads its skin file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SkinControlAttribute : Attribute
	{
		public SkinControlAttribute(int id) { ID = id; }
		public int ID { get; private set; }
	}

	public abstract class GUIControl
	{
		public bool Visible { get; set; } = true;
		internal abstract string Drawn { get; }
	}

	public class GUIImage : GUIControl
	{
		public string FileName { get; set; } = "";
		internal override string Drawn => FileName;
	}

	public class GUILabelControl : GUIControl
	{
		public string Label { get; set; } = "";
		internal override string Drawn => Label;
	}

	public class GUITextControl : GUIControl
	{
		public string Label { get; set; } = "";
		internal override string Drawn => Label;
	}

	public static class GUIGraphicsContext
	{
		/// <summary>
		/// The current skin's folder.
		/// </summary>
		public static string Skin { get; set; }
		public static bool IsFullScreenVideo { get; set; }
	}

	public static class GUIWindowManager
	{
		public delegate void WindowActivationHandler(int windowId);
		public static event WindowActivationHandler OnActivateWindow;
		public static event WindowActivationHandler OnDeActivateWindow;
		static int _activeWindow;

		/// <summary>
		/// Called by the host: deactivates the active window, then activates the given one.
		/// </summary>
		public static void ActivateWindow(int windowId)
		{
			OnDeActivateWindow?.Invoke(_activeWindow);
			_activeWindow = windowId;
			OnActivateWindow?.Invoke(windowId);
		}
	}

	public static class GUILayerManager
	{
		public enum LayerType { Topbar1 }

		static readonly Dictionary<LayerType, IRenderLayer> _layers = new Dictionary<LayerType, IRenderLayer>();
		internal static readonly List<string> Frame = new List<string>();
		static string _lastFrame;

		public static void RegisterLayer(IRenderLayer layer, LayerType type)
		{
			_layers[type] = layer;
		}

		public static void UnRegisterLayer(IRenderLayer layer)
		{
			foreach (LayerType type in _layers.Where(pair => pair.Value == layer).Select(pair => pair.Key).ToList())
			{
				_layers.Remove(type);
			}
		}

		/// <summary>
		/// Called by the host every frame: draws each layer that asks to be drawn, and writes the
		/// frame to the console when it differs from the one before.
		/// </summary>
		public static void Render(float timePassed)
		{
			Frame.Clear();
			foreach (IRenderLayer layer in _layers.Values.ToList())
			{
				if (layer.ShouldRenderLayer())
				{
					layer.RenderLayer(timePassed);
				}
			}
			string frame = Frame.Count > 0 ? "draws: " + string.Join(" | ", Frame) : "draws nothing";
			if (frame != _lastFrame)
			{
				Console.WriteLine(_lastFrame = frame);
			}
		}
	}

	public class GUIInternalOverlayWindow
	{
		/// <summary>
		/// Seconds of rendered time that a queued animation runs.
		/// </summary>
		const float AnimationSpan = 0.4f;
		readonly List<GUIControl> _controls = new List<GUIControl>();
		AnimationType _animation;
		float _animationLeft;

		public virtual int GetID { get; set; }
		public virtual bool SupportsDelayedLoad => true;
		public virtual bool Init() => true;
		public virtual void PreInit() { }
		public virtual void AllocResources() { }

		/// <summary>
		/// Makes the skin file's image, label and textbox controls and binds them to the fields
		/// marked with their ids. Returns false when the file can't be read.
		/// </summary>
		public bool Load(string skinFile)
		{
			try
			{
				XmlDocument skin = new XmlDocument();
				using (Stream stream = File.OpenRead(skinFile))
				{
					skin.Load(stream);
				}
				List<KeyValuePair<int, GUIControl>> controls = new List<KeyValuePair<int, GUIControl>>();
				foreach (XmlNode node in skin.SelectNodes("//control"))
				{
					string type = node.SelectSingleNode("type")?.InnerText;
					GUIControl control = type == "image" ? new GUIImage() : type == "label" ? new GUILabelControl() : type == "textbox" ? (GUIControl)new GUITextControl() : null;
					if (control != null)
					{
						controls.Add(new KeyValuePair<int, GUIControl>(int.Parse(node.SelectSingleNode("id").InnerText), control));
					}
				}
				foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					SkinControlAttribute attribute = (SkinControlAttribute)Attribute.GetCustomAttribute(field, typeof(SkinControlAttribute));
					if (attribute != null)
					{
						field.SetValue(this, controls.FirstOrDefault(pair => pair.Key == attribute.ID).Value);
					}
				}
				_controls.Clear();
				_controls.AddRange(controls.Select(pair => pair.Value));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Draws the visible controls and advances the running animation.
		/// </summary>
		public virtual void Render(float timePassed)
		{
			_animationLeft -= timePassed;
			foreach (GUIControl control in _controls.Where(control => control.Visible))
			{
				GUILayerManager.Frame.Add(control.Drawn);
			}
		}

		public void QueueAnimation(AnimationType animation)
		{
			_animation = animation;
			_animationLeft = AnimationSpan;
		}

		public bool IsAnimating(AnimationType animation)
		{
			return _animation == animation && _animationLeft > 0;
		}
	}
}
