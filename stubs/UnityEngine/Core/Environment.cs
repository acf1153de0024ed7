// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, LayerMask and the script attributes.
// Time follows the frames the host runs; Input and Screen are set by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static int frameCount { get; private set; }
		static float s_LevelLoadTime;

		internal static void Reset()
		{
			time = 0f; deltaTime = 0f; unscaledDeltaTime = 0f; timeScale = 1f; realtimeSinceStartup = 0f; frameCount = 0; s_LevelLoadTime = 0f;
		}
		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			// Each frame here sets fixedDeltaTime to that frame's scaled step, unlike Unity, where
			// fixedDeltaTime is a setting that keeps its value (0.02 by default) whatever the
			// frame length.
			fixedDeltaTime = deltaTime;
			time += deltaTime;
			realtimeSinceStartup += step;
			frameCount++;
		}
		internal static void LevelLoaded() { s_LevelLoadTime = time; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_HeldLastFrame = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_ReleaseAfterFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static Vector3 mousePosition = Vector3.zero;

		internal static void Reset()
		{
			s_Held.Clear(); s_HeldLastFrame.Clear(); s_ReleaseAfterFrame.Clear(); s_Axes.Clear(); mousePosition = Vector3.zero;
		}

		/// <summary>Host: holds or releases a key (mouse buttons are Mouse0..Mouse6).</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) s_Held.Add(key); else s_Held.Remove(key);
		}
		/// <summary>Host: presses a key for the next frame only.</summary>
		public static void PressKey(KeyCode key)
		{
			s_Held.Add(key);
			s_ReleaseAfterFrame.Add(key);
		}
		/// <summary>Host: sets an axis such as "Mouse X" or "Mouse ScrollWheel".</summary>
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

		internal static void BeginFrame() { }
		internal static void EndFrame()
		{
			s_HeldLastFrame.Clear();
			foreach (KeyCode k in s_Held) s_HeldLastFrame.Add(k);
			foreach (KeyCode k in s_ReleaseAfterFrame) s_Held.Remove(k);
			s_ReleaseAfterFrame.Clear();
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Held.Contains(key) && !s_HeldLastFrame.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_Held.Contains(key) && s_HeldLastFrame.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// The default Input Manager buttons.
		static KeyCode[] ButtonKeys(string button)
		{
			switch (button)
			{
				case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
				case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
				case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftCommand };
				case "Jump": return new[] { KeyCode.Space };
				case "Submit": return new[] { KeyCode.Return };
				case "Cancel": return new[] { KeyCode.Escape };
			}
			return new KeyCode[0];
		}
		/// <summary>
		/// A button name outside this list gives false in this stub, while Unity throws an
		/// ArgumentException for a button that is not set up.
		/// </summary>
		public static bool GetButtonDown(string name) { return Array.Exists(ButtonKeys(name), GetKeyDown); }

		/// <summary>
		/// Returns the raw value with no smoothing, unlike Unity, whose GetAxis eases keyboard axes
		/// towards their target over several frames.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name)
		{
			float v;
			if (s_Axes.TryGetValue(name, out v)) return v;
			if (name == "Horizontal") return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			if (name == "Vertical") return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
			// An unknown axis name gives 0 in this stub, while Unity throws an ArgumentException
			// for an axis that is not set up.
			return 0f;
		}

		// Unity's key names: "a", "escape", "left shift", "joystick button 0", "mouse 0"...
		public static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.StartsWith("joystick button ")) return KeyCode.JoystickButton0 + int.Parse(n.Substring(16));
			if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(n.Substring(6));
			if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
			if (n.StartsWith("[") && n.EndsWith("]") && n.Length == 3 && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
			switch (n)
			{
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
				case "page up": return KeyCode.PageUp;
				case "page down": return KeyCode.PageDown;
			}
			KeyCode key;
			if (Enum.TryParse(n.Replace(" ", ""), true, out key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen;
		public static bool showCursor = true;
		public static bool lockCursor;
		public static Resolution[] resolutions = new Resolution[0];

		internal static void Reset()
		{
			width = 1280; height = 720; fullScreen = false; showCursor = true; lockCursor = false;
			resolutions = new[] {
				new Resolution { width = 1024, height = 768, refreshRate = 60 },
				new Resolution { width = 1280, height = 720, refreshRate = 60 },
				new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		}

		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			// The new size shows at once and the refresh rate is ignored, unlike Unity, which
			// applies the change at the end of the frame.
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		static string s_DataFolder = Directory.GetCurrentDirectory();
		static string s_PendingLevel;

		public static string dataPath { get { return s_DataFolder.Replace('\\', '/').TrimEnd('/') + "/Assets"; } }
		public static string loadedLevelName { get; private set; }
		public static int loadedLevel { get; private set; }
		/// <summary>
		/// Always false here, unlike Unity, where it is true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		/// <summary>Set when a script asked the application to quit.</summary>
		public static bool quitRequested { get; private set; }
		/// <summary>The levels asked for, in order.</summary>
		public static readonly List<string> levelsRequested = new List<string>();

		internal static void Reset(string dataFolder)
		{
			s_DataFolder = dataFolder;
			s_PendingLevel = null;
			loadedLevelName = "";
			loadedLevel = 0;
			runInBackground = false;
			targetFrameRate = -1;
			quitRequested = false;
			levelsRequested.Clear();
		}

		// The level is loaded at the end of the frame, as in Unity.
		public static void LoadLevel(string name)
		{
			levelsRequested.Add(name);
			s_PendingLevel = name;
		}

		internal static void LoadPendingLevel()
		{
			if (s_PendingLevel == null) return;
			string level = s_PendingLevel;
			s_PendingLevel = null;
			loadedLevelName = level;
			loadedLevel++;
			Time.LevelLoaded();
			UnityHost.LoadLevel(level);
		}

		/// <summary>
		/// Only raises the flag for the host; Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			if (UnityHost.Log != null) UnityHost.Log.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { UnityHost.Errors.Add(message == null ? "Null" : message.ToString()); Write("Error: ", message); }
		public static void LogException(Exception exception) { UnityHost.Errors.Add(exception.ToString()); Write("Exception: ", exception); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public struct LayerMask
	{
		// The project's layer names; the built-in ones as Unity has them, the rest set by the host.
		public static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		int m_Mask;
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_LayerNames.Length; i++) if (s_LayerNames[i] == layerName && layerName != "") return i;
			return -1;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
