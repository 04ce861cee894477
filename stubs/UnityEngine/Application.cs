// Stand-in for the Unity engine's Application, Time, Input, PlayerPrefs, Debug, Screen, SystemInfo, Caching and
// TouchScreenKeyboard. The clock is simulated (Host.Frame advances it by a fixed step); input, the on-screen keyboard
// and the screen are what the player (stubs/Player) sets; PlayerPrefs live in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum ScreenOrientation { Portrait = 1 }
	public enum TouchScreenKeyboardType { Default = 0, NumbersAndPunctuation = 2, NumberPad = 4 }

	/// <summary>The simulated clock: each Host.Frame advances it by Host.FrameStep (Time.time and deltaTime scaled by timeScale).</summary>
	public static class Time
	{
		internal static float s_fTime, s_fUnscaledTime, s_fDeltaTime, s_fUnscaledDeltaTime, s_fRealtime, s_fLevelLoadTime;
		internal static int s_iFrameCount;
		static float s_fTimeScale = 1f;
		public static float time { get { return s_fTime; } }
		public static float deltaTime { get { return s_fDeltaTime; } }
		public static float unscaledTime { get { return s_fUnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_fUnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return s_fRealtime; } }
		public static float timeSinceLevelLoad { get { return s_fTime - s_fLevelLoadTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return s_iFrameCount; } }
		public static float timeScale { get { return s_fTimeScale; } set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range"); s_fTimeScale = value; } }
		internal static void Advance(float step)
		{
			s_iFrameCount++;
			s_fUnscaledDeltaTime = step; s_fUnscaledTime += step; s_fRealtime += step;
			s_fDeltaTime = step * s_fTimeScale; s_fTime += s_fDeltaTime;
		}
		internal static void Reset()
		{
			s_fTime = s_fUnscaledTime = s_fDeltaTime = s_fUnscaledDeltaTime = s_fRealtime = s_fLevelLoadTime = 0f;
			s_iFrameCount = 0; s_fTimeScale = 1f; fixedDeltaTime = 0.02f;
		}
	}

	public static class Application
	{
		internal static string s_strLoadedLevelName = "";
		internal static int s_iLoadedLevel = -1;
		/// <summary>Build order of the scenes (1_Logo is scene 0, as the game's step machine assumes).</summary>
		public static readonly List<string> Levels = new List<string> { "1_Logo", "1_1NewPlayer", "2_Lobby", "3_InGame", "empty", "GallavelBanner" };
		internal static int LevelIndex(string name) { return Levels.IndexOf(name); }
		public static event Action<string> OpenedURL;

		public static string persistentDataPath
		{
			get
			{
				string p = Host.PersistentDataPath;
				if (string.IsNullOrEmpty(p)) p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "Player");
				p = p.Replace('\\', '/').TrimEnd('/');
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return s_strLoadedLevelName; } }

		/// <summary>Loads at the end of the current frame (at once when called outside a frame).</summary>
		public static void LoadLevel(string name) { Load(name, false); }
		public static void LoadLevelAdditive(string name) { Load(name, true); }
		static void Load(string name, bool additive)
		{
			if (Host.InFrame) Host.RequestLoad(name, additive);
			else if (additive) Host.LoadSceneAdditive(name); else Host.LoadScene(name);
		}

		/// <summary>No browser here: the address is logged (and told to listeners, for tests).</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			if (OpenedURL != null) OpenedURL(url);
		}
		public static void Quit() { Debug.Log("Application.Quit"); Host.RequestQuit(); }
	}

	/// <summary>Log output to standard error (Host.LogWriter) with its level: "[Log] ...", "[Warning] ...", "[Error] ...".</summary>
	public static class Debug
	{
		static void Write(LogType type, object message, string stack = "")
		{
			string text = message == null ? "Null" : message.ToString();
			string level = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : type == LogType.Exception ? "Exception" : type == LogType.Assert ? "Assert" : "Error";
			TextWriter w = Host.LogWriter;
			if (w != null) lock (w) { w.WriteLine("[" + level + "] " + text); if (!string.IsNullOrEmpty(stack)) w.WriteLine(stack); w.Flush(); }
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (ReferenceEquals(context, null) ? "" : " (in " + context.GetType().Name + ")"), exception.StackTrace);
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39,
		LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand, LeftWindows, RightWindows, AltGr, Help = 315, Print, SysReq, Break, Menu,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	/// <summary>
	/// Input as the player sets it between frames. A key or button pressed by the host is down for the next frame
	/// (GetKeyDown/GetKey true) and comes up in the frame after (GetKeyUp true).
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_pressQueue = new HashSet<KeyCode>(), s_releaseQueue = new HashSet<KeyCode>(), s_tapQueue = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool anyKeyDown { get { return s_down.Count > 0; } }

		/// <summary>Name as Unity's string key API and the player's `key` command take it ("escape", "ESC", "a", "return").</summary>
		public static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			switch (n)
			{
				case "esc": case "escape": case "back": return KeyCode.Escape;
				case "enter": case "return": return KeyCode.Return;
				case "space": return KeyCode.Space;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "menu": return KeyCode.Menu;
			}
			KeyCode k;
			if (Enum.TryParse(name.Trim(), true, out k)) return k;
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- host side ----
		/// <summary>The key goes down at the next frame and stays held until Release.</summary>
		public static void Press(KeyCode key) { s_pressQueue.Add(key); }
		/// <summary>The key comes up at the next frame.</summary>
		public static void Release(KeyCode key) { s_releaseQueue.Add(key); }
		/// <summary>Down for one frame, up in the frame after.</summary>
		public static void Tap(KeyCode key) { s_tapQueue.Add(key); }
		internal static void BeginFrame()
		{
			s_down.Clear(); s_up.Clear();
			foreach (KeyCode k in s_held.ToArray()) if (s_releaseQueue.Contains(k) || s_tapHeld.Contains(k)) { s_held.Remove(k); s_up.Add(k); }
			s_tapHeld.Clear();
			foreach (KeyCode k in s_pressQueue) if (s_held.Add(k)) s_down.Add(k);
			foreach (KeyCode k in s_tapQueue) { if (s_held.Add(k)) s_down.Add(k); s_tapHeld.Add(k); }
			s_pressQueue.Clear(); s_releaseQueue.Clear(); s_tapQueue.Clear();
		}
		static readonly HashSet<KeyCode> s_tapHeld = new HashSet<KeyCode>();
		internal static void Reset()
		{
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_pressQueue.Clear(); s_releaseQueue.Clear(); s_tapQueue.Clear(); s_tapHeld.Clear();
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>
	/// PlayerPrefs in a text file (persistentDataPath/PlayerPrefs.txt), written through on every change.
	/// Lines: kind (i, f, s) TAB key TAB value, with \t, \n, \r and \\ escaped.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_map;
		static string s_strFile;
		public static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.txt"; } }

		static Dictionary<string, object> Map
		{
			get
			{
				string file = FilePath;
				if (s_map != null && s_strFile == file) return s_map;
				s_map = new Dictionary<string, object>(); s_strFile = file;
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), val = Unescape(p[2]);
						if (p[0] == "i") { int i; if (int.TryParse(val, out i)) s_map[key] = i; }
						else if (p[0] == "f") { float f; if (float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) s_map[key] = f; }
						else s_map[key] = val;
					}
				return s_map;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else b.Append(s[i]);
			}
			return b.ToString();
		}
		public static void Save()
		{
			Dictionary<string, object> m = Map;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in m)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string val = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				b.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
			}
			string tmp = s_strFile + ".tmp";
			File.WriteAllText(tmp, b.ToString(), new UTF8Encoding(false));
			File.Move(tmp, s_strFile, true);
		}
		public static void SetInt(string key, int value) { Map[key] = value; Save(); }
		public static void SetString(string key, string value) { Map[key] = value ?? ""; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Map.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Map.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Map.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Map.Remove(key)) Save(); }
		public static void DeleteAll() { Map.Clear(); Save(); }
		/// <summary>Host side: every key with its value, sorted by key (the player's `prefs` command).</summary>
		public static IList<KeyValuePair<string, object>> All() { return Map.OrderBy(kv => kv.Key, StringComparer.Ordinal).ToList(); }
		internal static void ResetCache() { s_map = null; s_strFile = null; }
	}

	/// <summary>A portrait phone screen, 720 x 1280, unless SetResolution changes it.</summary>
	public static class Screen
	{
		static int s_iWidth = 720, s_iHeight = 1280;
		public static int width { get { return s_iWidth; } }
		public static int height { get { return s_iHeight; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int width, int height, bool fullscreen) { s_iWidth = width; s_iHeight = height; }
		internal static void Reset() { s_iWidth = 720; s_iHeight = 1280; orientation = ScreenOrientation.Portrait; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		/// <summary>Stable for one persistentDataPath, so each data folder is one "device".</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
				{
					byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(Application.persistentDataPath));
					return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
				}
			}
		}
		public static int maxTextureSize { get { return 4096; } }
	}

	/// <summary>The asset-bundle cache of WWW.LoadFromCacheOrDownload. Nothing is cached here (bundles are read each time).</summary>
	public static class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static bool CleanCache() { return true; }
	}

	/// <summary>
	/// The on-screen keyboard. Open returns a keyboard whose text the script reads each frame; the host (the player's
	/// `type` command) sets its text and done through TouchScreenKeyboard.Current.
	/// </summary>
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_pCurrent;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			s_pCurrent = new TouchScreenKeyboard { text = text ?? "", active = true };
			return s_pCurrent;
		}
		/// <summary>Host side: the user types <paramref name="typed"/> and presses done. False if no keyboard is open.</summary>
		public static bool Type(string typed)
		{
			TouchScreenKeyboard k = s_pCurrent;
			if (k == null || k.done || k.wasCanceled) return false;
			k.text = typed; k.done = true; k.active = false;
			return true;
		}
		internal static void Reset() { s_pCurrent = null; }
	}
}
