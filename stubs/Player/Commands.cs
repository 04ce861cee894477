// The player's typed commands (README.md, "Start"): one a line, answered on the output.
//   wait S                 run frames for S seconds of the player's clock (HTTP the game waits on is real)
//   click PATH             OnClick to the object at PATH (from a root), as NGUI's touch does, then one frame; refused
//                          when the part's collider is switched off (NGUI's touch does not reach it)
//   press PATH true|false  OnPress(bool), then one frame; refused as click is
//   send PATH METHOD [ARG] SendMessage(METHOD, ARG) to that object, then one frame
//   mouse X Y              Input.mousePosition
//   mousedown / mouseup    the left button goes down / up (one frame)
//   key NAME               a key (ESC, RETURN, A, ...) down for one frame and up in the next
//   type TEXT              the open on-screen keyboard gets TEXT and is done, then one frame
//   attach PATH SCRIPT     adds SCRIPT (a class name) to the prefab part at PATH, as its prefab would carry it
//   show [PATH]            the active objects under PATH (all roots if none), indented, with scripts, label texts,
//                          sprite names and each sprite's point on the screen (at=X,Y, what `mouse X Y` takes), and the
//                          alpha of NGUI panels and widgets that are not fully shown
//   scene / prefs / quit   the loaded scene; the PlayerPrefs; OnApplicationQuit and stop
// A PATH step NAME[N] is the N-th (from 1) of the siblings named NAME; show names such siblings so.
// Blank lines and lines starting with '#' are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Commands
	{
		/// <summary>Runs one command line; false once the player should stop (quit, or the game called Application.Quit).</summary>
		public static bool Execute(string line, TextWriter output)
		{
			string text = (line ?? "").Trim();
			if (text.Length == 0 || text.StartsWith("#")) return !Host.QuitRequested;
			string[] words = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string cmd = words[0].ToLowerInvariant();
			string rest = text.Substring(words[0].Length).Trim();
			try
			{
				switch (cmd)
				{
					case "wait":
						{
							float s;
							if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s) || s < 0) { output.WriteLine("error: wait SECONDS"); break; }
							Host.Run(s);
							output.WriteLine("waited " + s.ToString(CultureInfo.InvariantCulture) + " s (time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ", frame " + Time.frameCount + ")");
							break;
						}
					case "click": Message(output, rest, "OnClick", null, false, "clicked", true); break;
					case "press":
						{
							int sp = rest.LastIndexOf(' ');
							bool down;
							if (sp < 0 || !bool.TryParse(rest.Substring(sp + 1), out down)) { output.WriteLine("error: press PATH true|false"); break; }
							Message(output, rest.Substring(0, sp).Trim(), "OnPress", down, true, "pressed " + (down ? "true" : "false"), true);
							break;
						}
					case "send":
						{
							if (words.Length < 3) { output.WriteLine("error: send PATH METHOD [ARG]"); break; }
							string[] four = text.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
							string arg = four.Length > 3 ? four[3].Trim() : null;
							Message(output, words[1], words[2], arg, arg != null, "sent " + words[2], false);
							break;
						}
					case "mouse":
						{
							float x, y;
							if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) { output.WriteLine("error: mouse X Y"); break; }
							Input.mousePosition = new Vector3(x, y, 0f);
							output.WriteLine("mouse at " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture));
							break;
						}
					case "mousedown": Input.Press(KeyCode.Mouse0); Host.Frame(); output.WriteLine("mouse down"); break;
					case "mouseup": Input.Release(KeyCode.Mouse0); Host.Frame(); output.WriteLine("mouse up"); break;
					case "key":
						{
							if (words.Length < 2) { output.WriteLine("error: key NAME"); break; }
							KeyCode k;
							try { k = Input.KeyFromName(words[1]); } catch (ArgumentException) { output.WriteLine("error: unknown key " + words[1]); break; }
							Input.Tap(k);
							Host.Frame(); Host.Frame();
							output.WriteLine("key " + k);
							break;
						}
					case "type":
						if (!TouchScreenKeyboard.Type(rest)) { output.WriteLine("error: no on-screen keyboard is open"); break; }
						Host.Frame();
						output.WriteLine("typed \"" + rest + "\"");
						break;
					case "show":
						if (rest.Length == 0) foreach (GameObject root in Host.Roots) Show(root, 0, output);
						else
						{
							GameObject go = Host.FindPath(rest);
							if (go == null) output.WriteLine("error: no object at " + rest);
							else Show(go, 0, output);
						}
						break;
					case "attach":
						{
							if (words.Length < 3) { output.WriteLine("error: attach PATH SCRIPT"); break; }
							GameObject go = Host.FindPath(words[1], true);
							if (go == null) { output.WriteLine("error: no object at " + words[1]); break; }
							Type t = Host.FindComponentType(words[2]);
							if (t == null) { output.WriteLine("error: no script " + words[2]); break; }
							go.AddComponent(t);
							output.WriteLine("attached " + t.Name + " to " + words[1]);
							break;
						}
					case "scene": output.WriteLine("scene " + Application.loadedLevelName); break;
					case "prefs":
						foreach (KeyValuePair<string, object> kv in PlayerPrefs.All())
							output.WriteLine(kv.Key + " = " + (kv.Value is float ? ((float)kv.Value).ToString(CultureInfo.InvariantCulture) : kv.Value.ToString()));
						break;
					case "quit":
						Host.Quit();
						output.WriteLine("quit");
						return false;
					case "help":
						output.WriteLine("commands: wait S | click PATH | press PATH true|false | send PATH METHOD [ARG] | mouse X Y | mousedown | mouseup | key NAME | type TEXT | attach PATH SCRIPT | show [PATH] | scene | prefs | quit");
						break;
					default:
						output.WriteLine("error: unknown command " + words[0] + " (try help)");
						break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
			output.Flush();
			if (Host.QuitRequested) { output.WriteLine("the game quit (Application.Quit)"); return false; }
			return true;
		}

		static void Message(TextWriter output, string path, string method, object arg, bool hasArg, string done, bool touch)
		{
			if (path.Length == 0) { output.WriteLine("error: no PATH"); return; }
			GameObject go = Host.FindPath(path, true);
			if (go == null) { output.WriteLine("error: no object at " + path); return; }
			if (!go.activeInHierarchy) { output.WriteLine("error: " + path + " is not active"); return; }
			// a touch hits a part's collider; a part with no collider (a blank scene object) stands for one that is on
			Collider[] colliders = go.GetComponents<Collider>();
			if (touch && colliders.Length > 0 && !colliders.Any(c => c.enabled)) { output.WriteLine("error: " + path + " is switched off (its collider is off)"); return; }
			PrefabButtons.Ensure(go, method);
			bool received = Host.SendMessageTo(go, method, arg, hasArg);
			Host.Frame();
			output.WriteLine(done + " " + path + (received ? "" : " (no script has " + method + ")"));
		}

		/// <summary>One line per active object: name (NAME[N] among same-named siblings) [scripts] and, for labels and sprites, their text / sprite name and point.</summary>
		public static void Show(GameObject go, int depth, TextWriter output)
		{
			string indent = new string(' ', depth * 2);
			List<string> parts = new List<string>();
			List<string> scripts = new List<string>();
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c == null || c is Transform) continue;
				scripts.Add(c.GetType().Name);
				string label = Property(c, "UILabel", "text");
				if (label != null) parts.Add("text=\"" + label.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"");
				string sprite = Property(c, "UISprite", "spriteName");
				if (sprite != null) parts.Add("sprite=\"" + sprite + "\" at=" + ScreenPoint(go.transform.position));
				string alpha = Property(c, "UIPanel", "alpha") ?? Property(c, "UIWidget", "alpha");
				float a;
				if (alpha != null && float.TryParse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && a < 0.995f)
					parts.Add(c.GetType().Name + ".alpha=" + a.ToString("0.00", CultureInfo.InvariantCulture));
			}
			List<GameObject> named = (go.transform.parent == null ? Host.Roots : go.transform.parent.Cast<Transform>().Select(t => t.gameObject)).Where(g => g != null && g.name == go.name).ToList();
			output.WriteLine(indent + go.name + (named.Count > 1 ? "[" + (named.IndexOf(go) + 1) + "]" : "") + (scripts.Count > 0 ? " [" + string.Join(", ", scripts) + "]" : "") + (parts.Count > 0 ? " " + string.Join(" ", parts) : "") + (go.activeInHierarchy ? "" : " (inactive)"));
			foreach (Transform child in go.transform)
				if (child.gameObject.activeInHierarchy) Show(child.gameObject, depth + 1, output);
		}

		/// <summary>
		/// The screen point of a UI position, as the game reads the mouse (Ingame_Manager.GetScreenMousePos): the UI's origin
		/// at the screen's centre, Info.fScaleRate pixels a unit.
		/// </summary>
		static string ScreenPoint(Vector3 p)
		{
			return (Screen.width / 2f + p.x * Info.fScaleRate).ToString("0.##", CultureInfo.InvariantCulture) + "," + (Screen.height / 2f + p.y * Info.fScaleRate).ToString("0.##", CultureInfo.InvariantCulture);
		}

		/// <summary>The string property of a component whose class is (or derives from) the named NGUI type, read by reflection.</summary>
		static string Property(Component c, string typeName, string property)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
				if (t.Name == typeName)
				{
					PropertyInfo p = c.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (p != null) return Convert.ToString(p.GetValue(c, null), CultureInfo.InvariantCulture) ?? "";
					FieldInfo f = c.GetType().GetField(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					return f == null ? null : Convert.ToString(f.GetValue(c), CultureInfo.InvariantCulture) ?? "";
				}
			return null;
		}
	}
}
