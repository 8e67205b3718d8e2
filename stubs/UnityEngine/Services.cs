// Stand-in for the game engine's static services, assets, yield instructions and attributes (time, application, screen, GUI, gizmos, handheld).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>A simulated clock, advanced by Engine.Run.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum SystemLanguage
	{
		English,
		French
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? SystemLanguage.French : SystemLanguage.English; }
		}

		/// <summary>Set by the environment variable UNITY_PERSISTENT_DATA_PATH, else a folder under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cat-card-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Ends the host's loop.</summary>
		public static void Quit()
		{
			Engine.quitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	/// <summary>Immediate-mode buttons: the host clicks a label, and Button returns true for it once, in the next OnGUI pass.</summary>
	public static class GUI
	{
		static string clicked;
		static string pending;
		static List<string> drawn = new List<string>();

		/// <summary>The buttons and labels drawn in the last OnGUI pass, for the host's view.</summary>
		public static List<string> shown = new List<string>();

		static GUI()
		{
			Engine.OnReset += () => { clicked = null; pending = null; shown.Clear(); };
		}

		public static void Click(string label)
		{
			pending = label;
		}

		internal static void BeginPass()
		{
			clicked = pending;
			pending = null;
			drawn = new List<string>();
		}

		internal static void EndPass()
		{
			clicked = null;
			shown = drawn;
		}

		public static bool Button(Rect position, string text)
		{
			drawn.Add("[" + text + "]");
			if (clicked == text)
			{
				clicked = null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position, string text)
		{
			drawn.Add(text);
		}
	}

	/// <summary>Editor drawing: it only records.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public enum AndroidActivityIndicatorStyle
	{
		Small
	}

	/// <summary>Records whether the activity indicator shows.</summary>
	public static class Handheld
	{
		public static bool indicatorShown { get; private set; }

		static Handheld()
		{
			Engine.OnReset += () => indicatorShown = false;
		}

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }

		public static void StartActivityIndicator()
		{
			indicatorShown = true;
		}

		public static void StopActivityIndicator()
		{
			indicatorShown = false;
		}
	}

	public static class Resources
	{
		/// <summary>Nothing to unload here.</summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class Texture2D : Object { }

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal float resumeAt;
		internal int lastFrame;
		internal Coroutine waitFor;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
}
