// Stand-in for the Unity engine's player loop: MonoBehaviour, coroutines, SendMessage, Instantiate's copy,
// the scene-object rules and the host API that the player (stubs/Player) and the tests drive.
//
// Host API (stand-in only; everything else in this assembly mirrors Unity's names):
//   Host.SceneLoader      Func<string,bool>: scene name -> creates that scene's roots (Host.CreateSceneRoot); false if unknown.
//   Host.SceneRootNames   names of roots that only a scene load makes (GameObject.Find never makes them up).
//   Host.CodeMadeNames    names the game's own code creates with `new GameObject` (Find never makes them up either).
//   Host.SceneRootScripts the scenes' root scripts: only a scene load adds them (rule 2 never makes one up, so a
//                         lookup walking up for Ingame_Manager from the lobby's tutorial finds none, as in Unity).
//   Host.InactiveParts    prefab parts ("Prefab(Clone)/Part" path endings) that their prefab holds inactive: rule 1 makes them so.
//   Host.LoadScene(name)  loads a scene now, as Application.LoadLevel does at the end of a frame.
//   Host.Frame()          one frame: waits (bounded, real time) for pending WWW requests, then advances the clock by
//                         FrameStep and runs FixedUpdate, Start, Update, coroutines, LateUpdate,
//                         WaitForEndOfFrame, destroys, pending scene loads.
//   Host.Run(seconds)     frames until `seconds` of game time (Time.time) have passed (at least one frame).
//   Host.Roots            the scene's root objects; Host.FindPath("A/B/C"[, makeMissing]) finds an object by path
//                         ("B[2]": the second of the siblings named B).
//   Host.IsSceneObject(go) whether go stands for part of a scene or prefab (so Find/GetComponent hand out its parts).
//   Host.SendMessageTo(go, method, arg, hasArg)  SendMessage that tells whether some script received it.
//   Host.Quit()           OnApplicationQuit, then every object is destroyed. Host.QuitRequested: Application.Quit was called.
//   Host.Reset()          wipes every object, the clock, input, the prefs cache, resources cache and pending work.
//   Host.ResourcesPath    the folder holding the Resources (default: found by walking up to src/Assets/Resources).
//   Host.PersistentDataPath  overrides Application.persistentDataPath (default: env PERSISTENT_DATA_PATH or a user folder).
//   Host.Exceptions       exceptions thrown by game code inside callbacks (logged like Unity and kept for tests).
//   Host.LogWriter        where Debug.Log writes (standard error by default).
//   Host.WwwLatency       game time a WWW takes at least (0 by default; a test sets it where the game relies on a delay).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_fSeconds; public WaitForSeconds(float seconds) { m_fSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine: an IEnumerator stepped by the frame loop, waiting on what it yielded.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_pOwner;
		internal IEnumerator m_pRoutine;
		internal string m_strMethod;
		internal Coroutine m_pNestedIn;     // started by yielding a bare IEnumerator inside this coroutine
		internal bool m_bDone;
		internal object m_pWait;            // what it waits on; null = next frame
		internal int m_iWaitFrame;          // frame in which it yielded
		internal float m_fWaitUntil;
		internal Coroutine() { }
	}

	/// <summary>The base of every game script: coroutines and the lifecycle messages (Runtime.cs, Host).</summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = Messages.FindMethod(GetType(), methodName, value != null);
			if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = mi.Invoke(this, mi.GetParameters().Length == 1 ? new[] { Messages.Convert(value, mi.GetParameters()[0].ParameterType) } : null);
			IEnumerator e = r as IEnumerator;
			if (e == null) return null;
			return Host.StartCoroutine(this, e, methodName, null);
		}
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.m_strMethod == methodName); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, c => true); }

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>SendMessage and friends, by reflection: private methods and base classes too, one argument converted.</summary>
	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();

		/// <summary>The most derived method of that name with 0 or 1 parameters (1 preferred when a value is given).</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + withValue;
			MethodInfo found;
			lock (s_cache)
				if (s_cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					else if (n == 1 && one == null) one = m;
				}
				found = withValue ? (one ?? zero) : (zero ?? one);
				if (found != null) break;
			}
			lock (s_cache) s_cache[key] = found;
			return found;
		}

		internal static object Convert(object value, Type to)
		{
			if (value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
			if (to.IsInstanceOfType(value)) return value;
			try
			{
				if (to.IsEnum) return value is string ? Enum.Parse(to, (string)value, true) : Enum.ToObject(to, value);
				if (to == typeof(bool) && value is string) return bool.Parse((string)value);
				if (to == typeof(string)) return value.ToString();
				return System.Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception) { return value; }
		}

		/// <summary>Calls a method on one object; a coroutine method is started as a coroutine. Returns false if none.</summary>
		internal static bool Call(object target, string name, object value = null, bool hasValue = false)
		{
			MethodInfo mi = FindMethod(target.GetType(), name, hasValue);
			if (mi == null) return false;
			ParameterInfo[] ps = mi.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
			object r;
			try { r = mi.Invoke(target, args); }
			catch (TargetInvocationException e) { Host.ReportException(e.InnerException ?? e, target as Object); return true; }
			IEnumerator routine = r as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null) Host.StartCoroutine(mb, routine, name, null);
			return true;
		}

		static bool SendTo(GameObject go, string name, object value, bool hasValue)
		{
			bool any = false;
			foreach (Component c in go.m_listComponents.ToArray())
				if (c is MonoBehaviour && !c.m_bDestroyed && Call(c, name, value, hasValue)) any = true;
			return any;
		}
		static void Require(bool any, string name, SendMessageOptions options, GameObject go)
		{
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + (go == null ? "null" : go.transform.Path()) + ")");
		}
		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			Require(SendTo(go, name, value, hasValue), name, options, go);
		}
	}

	/// <summary>
	/// The rules that stand in for the scenes and prefabs that are not in the project (README.md, "Layout and stand-ins"):
	/// rule 1, Find makes the missing part of a path as a blank scene object; rule 2, GetComponent on a scene object adds
	/// what the prefab carried (ShouldAdd).
	/// </summary>
	public static class SceneRules
	{
		static Assembly EngineAssembly { get { return typeof(Object).Assembly; } }
		internal static bool IsEngineOrNgui(Type t) { return t.Assembly == EngineAssembly || t.Assembly.GetName().Name == "NGUI"; }

		/// <summary>
		/// Rule 2: on a scene object lacking a T, GetComponent adds one when T is an engine or NGUI type, or a game script
		/// that neither the object nor an ancestor holds (so `parent.GetComponent&lt;Manager&gt;()` walking up finds the real one).
		/// Abstract types and interfaces are never made up (Collider becomes a BoxCollider).
		/// </summary>
		public static bool ShouldAdd(GameObject go, Type t)
		{
			if (go == null || !go.m_bSceneObject || go.m_bDestroyed) return false;
			if (t == typeof(Transform) || !typeof(Component).IsAssignableFrom(t) || Host.ConcreteTypeFor(t) == null) return false;
			if (IsEngineOrNgui(t)) return true;
			if (Host.SceneRootScripts.Contains(t)) return false;
			for (Transform p = go.transform.parent; p != null; p = p.parent)
				if (p.gameObject.GetComponentNoAdd(t) != null) return false;
			return true;
		}
		/// <summary>
		/// The type rule 2 adds for T: a prefab named after a game script that derives from T carries that script (Lobby_List_v2
		/// loads "Prefeb/Lobby/Lobby_List_ItemFriend" and asks its copy for the base Lobby_List_ItemBase); else T.
		/// </summary>
		public static Type NamedScript(GameObject go, Type t)
		{
			if (IsEngineOrNgui(t)) return t;
			string name = go.name;
			while (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - 7).TrimEnd();
			Type named = name == t.Name ? null : Host.FindComponentType(name);
			return named != null && !named.IsAbstract && t.IsAssignableFrom(named) ? named : t;
		}
		/// <summary>
		/// A script rule 2 hands out on a part that has been in the scene since an earlier frame had its Start in Unity by
		/// now (the scene's scripts start in its first frame): Start runs at once (Ingame_HUDManager's HUD reads
		/// AnimationNumber, whose label is set in Start, frames after the scene loaded).
		/// </summary>
		internal static void StartIfSceneRan(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_bStarted || !b.m_bAwoken || !b.isActiveAndEnabled || b.gameObject.m_iMadeFrame >= Time.frameCount) return;
			b.m_bStarted = true;
			Messages.Call(b, "Start");
		}
		/// <summary>A part rule 1 makes starts inactive when its path ends with one of Host.InactiveParts (its prefab held it so).</summary>
		internal static bool StartsInactive(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				path = p.name + "/" + path;
				if (Host.InactiveParts.Contains(path)) return true;
			}
			return false;
		}
		/// <summary>Rule 1: only under a scene object does Transform.Find make a missing child.</summary>
		internal static bool MayMakeChild(Transform parent) { return parent.gameObject.m_bSceneObject; }

		/// <summary>
		/// GameObject.Find makes missing parts except for scene roots (only a scene load makes those: a script that waits
		/// for a scene, like UI_LobbyManager._WaitGallavelNotice, must not find a made-up copy) and names the game's code
		/// makes itself with `new GameObject` and looks up to see whether it already did (Info.GetActiveSkill_Ship's
		/// "ActiveSkill/Member_BattleShip", Info.GetCustomScriptParent's "CustonScript").
		/// </summary>
		internal static bool MayMakeForFind(string[] parts)
		{
			if (Host.SceneRootNames.Contains(parts[0])) return false;
			foreach (string p in parts) if (Host.CodeMadeNames.Contains(p) || Host.s_setNotedNames.Contains(p)) return false;
			return true;
		}
	}

	/// <summary>Instantiate: a deep copy of the tree and its components, fields copied member-wise as Unity serializes.</summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.m_bDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_iInstanceID = new Object().m_iInstanceID;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(srcGo.transform, null, map, pairs);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			if (parent != null) root.transform.AttachRaw(parent);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Component, Component> p in pairs) Host.OnComponentCreated(p.Value);
			Host.RefreshActivation(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject s = src.gameObject;
			GameObject d = new GameObject(s.name, s.m_bSceneObject, parent != null);
			if (parent != null) { d.m_bAsset = false; d.transform.AttachRaw(parent); }
			d.m_bActiveSelf = s.m_bActiveSelf; d.tag = s.tag; d.layer = s.layer;
			d.transform.localPosition = src.localPosition; d.transform.localRotation = src.localRotation; d.transform.localScale = src.localScale;
			map[s] = d; map[src] = d.transform;
			foreach (Component c in s.m_listComponents)
			{
				if (c is Transform || c.m_bDestroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_pGameObject = d;
				d.m_listComponents.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_listChildren.ToArray())
				if (!child.m_bDestroyed) CopyTree(child, d.transform, map, pairs);
			return d;
		}

		static bool IsEngineBase(Type t) { return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object); }

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_bEnabled = sb.m_bEnabled;
			CopyObjectFields(src, dst, map, 0);
		}
		static void CopyObjectFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = SceneRules.IsEngineOrNgui(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					// Unity serializes public fields (the game marks none [SerializeField]); engine and NGUI components keep their whole state.
					if (!engine && !f.IsPublic) continue;
					if (!IsSerializable(f.FieldType, engine)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
				}
			}
		}
		static bool IsSerializable(Type t, bool engine)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType(), engine);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0], engine);
			if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) || engine;
			if (engine && typeof(Delegate).IsAssignableFrom(t)) return false;
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null;
		}
		static bool IsElement(Type t, bool engine) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t, engine); }

		static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the copy. Unity's serializer has no null for a custom
			// serializable class, so there the copy gets a new empty instance.
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null) { object m; return map.TryGetValue(uo, out m) ? m : v; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType) return v;
			if (depth > 10) return null;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), t.GetElementType(), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(CopyValue(e, t.GetGenericArguments()[0], map, depth + 1));
				return list;
			}
			// The copy keeps the value's runtime type. Unity's serializer uses the field's
			// declared type, so a derived class loses its own fields there.
			object obj = Activator.CreateInstance(t, true);
			CopyObjectFields(v, obj, map, depth + 1);
			return obj;
		}
	}

	/// <summary>The player loop and the host API (see the top of this file).</summary>
	public static class Host
	{
		// ---- settings ----
		/// <summary>Game time one frame advances (seconds before timeScale).</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>Longest real time a frame waits for pending WWW requests before it runs anyway.</summary>
		public static float WwwWaitSeconds = 15f;
		public static Func<string, bool> SceneLoader;
		public static readonly HashSet<string> SceneRootNames = new HashSet<string>();
		public static readonly HashSet<string> CodeMadeNames = new HashSet<string>();
		public static readonly HashSet<string> InactiveParts = new HashSet<string>();
		public static readonly HashSet<Type> SceneRootScripts = new HashSet<Type>();
		public static string ResourcesPath;
		public static string PersistentDataPath;
		/// <summary>
		/// Game time a WWW takes at least (default 0: done when the answer is in). A real network takes a while: a test sets it where
		/// the game relies on that (BattleMenuManager reopens the Lobby_BattleMessage whose close animation is still running).
		/// </summary>
		public static float WwwLatency;
		public static TextWriter LogWriter = Console.Error;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		/// <summary>A WWW to one of these hosts may go out (only the loopback machine: README.md, "Start").</summary>
		public static readonly HashSet<string> AllowedHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "127.0.0.1", "localhost", "::1", "[::1]" };

		// ---- state ----
		static readonly List<GameObject> s_listRoots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_listBehaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_listCoroutines = new List<Coroutine>();
		internal static readonly HashSet<string> s_setNotedNames = new HashSet<string>();
		class DestroyEntry { public Object obj; public float due; }
		static readonly List<DestroyEntry> s_listDestroy = new List<DestroyEntry>();
		static readonly List<KeyValuePair<string, bool>> s_listPendingLoads = new List<KeyValuePair<string, bool>>();
		internal static readonly List<WWW> s_listPendingWWW = new List<WWW>();
		static float s_fFixedAccumulator;
		static bool s_bInFrame;

		public static IList<GameObject> Roots { get { return s_listRoots.Where(g => !g.m_bDestroyed).ToList().AsReadOnly(); } }
		internal static List<GameObject> RootsSnapshot() { return s_listRoots.Where(g => !g.m_bDestroyed).ToList(); }
		public static bool InFrame { get { return s_bInFrame; } }

		/// <summary>Makes a root object of a scene (a "scene object": its missing parts are handed out by Find/GetComponent).</summary>
		public static GameObject CreateSceneRoot(string name) { return new GameObject(name, true, false); }
		/// <summary>The object at "Root/Child/..." (exact names, inactive ones too), without making anything up.</summary>
		public static GameObject FindPath(string path) { return FindPath(path, false); }
		/// <summary>
		/// The object at "Root/Child/...". With <paramref name="makeMissing"/>, a missing part under a scene object is made
		/// as Transform.Find makes it (the part a scene or prefab would hold); the root must exist.
		/// A step "NAME[N]" is the N-th (from 1) of the siblings named NAME; it is never made.
		/// </summary>
		public static GameObject FindPath(string path, bool makeMissing)
		{
			string[] parts = path.Trim('/').Split('/');
			GameObject first = null;
			foreach (Transform root in Named(RootsSnapshot().Select(g => g.transform), parts[0]))
			{
				if (first == null) first = root.gameObject;
				Transform t = Walk(root, parts, false);
				if (t != null) return t.gameObject;
			}
			if (first == null || !makeMissing || parts.Length == 1) return null;
			Transform made = Walk(first.transform, parts, true);
			return made == null ? null : made.gameObject;
		}
		static Transform Walk(Transform t, string[] parts, bool makeMissing)
		{
			for (int i = 1; i < parts.Length && t != null; i++)
				t = parts[i].EndsWith("]") ? Named(t.m_listChildren, parts[i]).FirstOrDefault() : t.Find(parts[i], makeMissing);
			return t;
		}
		static IEnumerable<Transform> Named(IEnumerable<Transform> among, string step)
		{
			int open = step.LastIndexOf('['), n = 0;
			if (open < 1 || !step.EndsWith("]") || !int.TryParse(step.Substring(open + 1, step.Length - open - 2), out n) || n < 1) { open = step.Length; n = 0; }
			string name = step.Substring(0, open);
			IEnumerable<Transform> named = among.Where(t => !t.m_bDestroyed && t.m_pGameObject.name == name);
			return n > 0 ? named.Skip(n - 1).Take(1) : named;
		}
		/// <summary>Whether the object stands for part of a scene or prefab (see SceneRules).</summary>
		public static bool IsSceneObject(GameObject go) { return go != null && go.m_bSceneObject; }

		/// <summary>SendMessage to one object (no "no receiver" error); true if some script had the method.</summary>
		public static bool SendMessageTo(GameObject go, string method, object value, bool hasValue)
		{
			bool any = false;
			foreach (Component c in go.m_listComponents.ToArray())
				if (c is MonoBehaviour && !c.m_bDestroyed && Messages.Call(c, method, value, hasValue)) any = true;
			return any;
		}

		internal static void RegisterRoot(GameObject go) { if (!s_listRoots.Contains(go)) s_listRoots.Add(go); }
		internal static void UnregisterRoot(GameObject go) { s_listRoots.Remove(go); }
		internal static void NoteCodeMadeName(string name) { if (!string.IsNullOrEmpty(name)) s_setNotedNames.Add(name); }

		// ---- types ----
		static readonly Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();
		/// <summary>A component class by (full) name, in every loaded assembly (the game's first).</summary>
		public static Type FindComponentType(string name)
		{
			Type found;
			if (s_typeCache.TryGetValue(name, out found)) return found;
			IEnumerable<Assembly> asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Assembly-CSharp" ? 0 : 1);
			foreach (Assembly a in asms)
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in types)
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			s_typeCache[name] = found;
			return found;
		}
		/// <summary>The class AddComponent makes for a requested type (abstract engine bases map to a plain kind).</summary>
		internal static Type ConcreteTypeFor(Type t)
		{
			if (t.IsInterface || t.ContainsGenericParameters) return null;
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (!t.IsAbstract) return t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ? null : t;
			return null;
		}

		// ---- lifecycle ----
		internal static void OnComponentAdded(Component c)
		{
			OnComponentCreated(c);
			RefreshActivation(c.gameObject);
		}
		internal static void OnComponentCreated(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !c.gameObject.IsAsset) s_listBehaviours.Add(mb);
		}

		/// <summary>
		/// Brings every behaviour under <paramref name="go"/> in line with its active state, in Unity's order:
		/// Awake once the object is first active, OnEnable/OnDisable as active-and-enabled changes; coroutines stop when
		/// the object goes inactive.
		/// </summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (go == null || go.IsAsset) return;
			foreach (Transform t in go.transform.SubtreeList())
			{
				GameObject g = t.gameObject;
				if (g.m_bDestroyed) continue;
				foreach (Component c in g.m_listComponents.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.m_bDestroyed || !ReferenceEquals(b.gameObject, g)) continue;
					bool active = g.activeInHierarchy;
					if (active && !b.m_bAwoken)
					{
						b.m_bAwoken = true;
						Messages.Call(b, "Awake");
						if (b.m_bDestroyed) continue;
						active = g.activeInHierarchy;
					}
					bool want = active && b.m_bEnabled && b.m_bAwoken;
					if (want && !b.m_bCallbacksOn) { b.m_bCallbacksOn = true; Messages.Call(b, "OnEnable"); }
					else if (!want && b.m_bCallbacksOn) { b.m_bCallbacksOn = false; Messages.Call(b, "OnDisable"); }
					if (!g.activeInHierarchy) StopCoroutines(b, x => true);
				}
			}
		}

		internal static void QueueDestroy(Object obj, float t) { s_listDestroy.Add(new DestroyEntry { obj = obj, due = Time.s_fTime + t }); }

		/// <summary>Destroys now: OnDisable and OnDestroy for every behaviour, then the objects compare equal to null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.m_bDestroyed) return;
			GameObject go = obj as GameObject;
			// A Transform destroys its whole GameObject here. Unity refuses to destroy a Transform
			// component and logs an error instead.
			if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
			if (go != null)
			{
				List<Transform> all = go.transform.SubtreeList();
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.m_listComponents.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b == null) continue;
						StopCoroutines(b, x => true);
						if (b.m_bCallbacksOn) { b.m_bCallbacksOn = false; Messages.Call(b, "OnDisable"); }
					}
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.m_listComponents.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.m_bAwoken && !b.m_bDestroyed) Messages.Call(b, "OnDestroy");
					}
				if (go.transform.parent != null) go.transform.parent.m_listChildren.Remove(go.transform);
				UnregisterRoot(go);
				foreach (Transform t in all)
				{
					t.gameObject.m_bDestroyed = true;
					foreach (Component c in t.gameObject.m_listComponents) c.m_bDestroyed = true;
				}
				s_listBehaviours.RemoveAll(b => b.m_bDestroyed);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null)
				{
					StopCoroutines(b, x => true);
					if (b.m_bCallbacksOn) { b.m_bCallbacksOn = false; Messages.Call(b, "OnDisable"); }
					if (b.m_bAwoken) Messages.Call(b, "OnDestroy");
					s_listBehaviours.Remove(b);
				}
				comp.m_bDestroyed = true;
				if (comp.gameObject != null) comp.gameObject.m_listComponents.Remove(comp);
				return;
			}
			obj.m_bDestroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method, Coroutine nestedIn)
		{
			if (routine == null) return null;
			if (owner == null || owner.m_bDestroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_pOwner = owner, m_pRoutine = routine, m_strMethod = method, m_pNestedIn = nestedIn };
			s_listCoroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_listCoroutines.ToArray())
				if (!c.m_bDone && ReferenceEquals(c.m_pOwner, owner) && which(c)) Finish(c, false);
		}
		/// <summary>
		/// Ends a coroutine. One that ran to its end resumes, right away, the coroutines waiting on it (as Unity does);
		/// one that was stopped (or threw) also stops the coroutines it nested by yielding a bare IEnumerator.
		/// </summary>
		static void Finish(Coroutine c, bool completed)
		{
			if (c.m_bDone) return;
			c.m_bDone = true;
			s_listCoroutines.Remove(c);
			foreach (Coroutine n in s_listCoroutines.ToArray())
			{
				if (n.m_bDone) continue;
				if (!completed && ReferenceEquals(n.m_pNestedIn, c)) Finish(n, false);
				else if (completed && ReferenceEquals(n.m_pWait, c)) Step(n);
			}
		}
		/// <summary>Runs a coroutine to its next yield and records what it waits on.</summary>
		static void Step(Coroutine c)
		{
			if (c.m_bDone) return;
			bool more;
			try { more = c.m_pRoutine.MoveNext(); }
			catch (Exception e)
			{
				ReportException(e, c.m_pOwner);
				Finish(c, false);
				if (c.m_pNestedIn != null) Finish(c.m_pNestedIn, false);
				return;
			}
			if (c.m_bDone) return;
			if (!more) { Finish(c, true); return; }
			object y = c.m_pRoutine.Current;
			c.m_iWaitFrame = Time.s_iFrameCount;
			c.m_pWait = y;
			if (y is WaitForSeconds) c.m_fWaitUntil = Time.s_fTime + ((WaitForSeconds)y).m_fSeconds;
			else if (y is IEnumerator)
			{
				Coroutine child = StartCoroutine(c.m_pOwner, (IEnumerator)y, null, c);
				c.m_pWait = child;
			}
		}
		enum Phase { Update, EndOfFrame }
		static bool Ready(Coroutine c, Phase phase)
		{
			object w = c.m_pWait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update) return false;
			if (w == null) return Time.s_iFrameCount > c.m_iWaitFrame;
			if (w is WaitForSeconds) return Time.s_fTime >= c.m_fWaitUntil && Time.s_iFrameCount > c.m_iWaitFrame;
			if (w is Coroutine) return ((Coroutine)w).m_bDone && Time.s_iFrameCount > c.m_iWaitFrame;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return Time.s_iFrameCount > c.m_iWaitFrame;
		}
		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine c in s_listCoroutines.ToArray())
				if (!c.m_bDone && Ready(c, phase)) Step(c);
		}

		// ---- errors ----
		/// <summary>Logs an exception from game code like Unity does (the frame goes on) and keeps it in Exceptions.</summary>
		public static void ReportException(Exception e, Object context)
		{
			Exceptions.Add(e);
			Debug.LogException(e, context);
		}
		static void CallAll(string method, Func<MonoBehaviour, bool> when)
		{
			foreach (MonoBehaviour b in s_listBehaviours.ToArray())
				if (!b.m_bDestroyed && when(b)) Messages.Call(b, method);
		}

		// ---- the frame ----
		/// <summary>One frame of the player loop (see the top of this file).</summary>
		public static void Frame()
		{
			if (s_bInFrame) throw new InvalidOperationException("Host.Frame called from inside a frame");
			// This holds the frame for up to WwwWaitSeconds of real time until the answers are in.
			// Unity never holds a frame for a request.
			WWW.WaitForPending(WwwWaitSeconds);
			s_bInFrame = true;
			try
			{
				// Game time moves by a fixed FrameStep each frame, however much real time passed.
				// Unity's deltaTime follows the real clock.
				Time.Advance(FrameStep);
				Input.BeginFrame();
				s_fFixedAccumulator += FrameStep * Time.timeScale;
				int fixedSteps = 0;
				// Catch-up is capped at 5 fixed steps a frame. Unity caps it by
				// Time.maximumDeltaTime instead.
				while (s_fFixedAccumulator >= Time.fixedDeltaTime && fixedSteps < 5)
				{
					s_fFixedAccumulator -= Time.fixedDeltaTime; fixedSteps++;
					// Only started scripts get FixedUpdate, and the Start pass comes after it. So
					// a new script misses this frame's FixedUpdate, while Unity runs Start before
					// the first FixedUpdate.
					CallAll("FixedUpdate", b => b.m_bStarted && b.isActiveAndEnabled);
				}
				for (int pass = 0; pass < 10; pass++)
				{
					MonoBehaviour[] toStart = s_listBehaviours.Where(b => !b.m_bStarted && !b.m_bDestroyed && b.m_bAwoken && b.isActiveAndEnabled).ToArray();
					if (toStart.Length == 0) break;
					foreach (MonoBehaviour b in toStart)
						if (!b.m_bStarted && !b.m_bDestroyed && b.isActiveAndEnabled) { b.m_bStarted = true; Messages.Call(b, "Start"); }
				}
				CallAll("Update", b => b.m_bStarted && b.isActiveAndEnabled);
				RunCoroutines(Phase.Update);
				CallAll("LateUpdate", b => b.m_bStarted && b.isActiveAndEnabled);
				RunCoroutines(Phase.EndOfFrame);
				// Destroys come after the end-of-frame coroutines here. Unity finishes them after
				// the Update loop and before rendering, so before WaitForEndOfFrame resumes.
				foreach (DestroyEntry d in s_listDestroy.ToArray())
					if (d.due <= Time.s_fTime) { s_listDestroy.Remove(d); DestroyNow(d.obj); }
				while (s_listPendingLoads.Count > 0)
				{
					KeyValuePair<string, bool> load = s_listPendingLoads[0];
					s_listPendingLoads.RemoveAt(0);
					DoLoadScene(load.Key, load.Value);
				}
			}
			finally { s_bInFrame = false; }
		}
		/// <summary>Frames for <paramref name="seconds"/> of the player's clock: round(seconds / FrameStep) frames, at least one.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			RunFrames(frames);
		}
		public static void RunFrames(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }

		// ---- scenes ----
		internal static void RequestLoad(string name, bool additive) { s_listPendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }
		/// <summary>Loads a scene now: destroys every root not kept by DontDestroyOnLoad (unless additive), then asks SceneLoader.</summary>
		public static void LoadScene(string name) { DoLoadScene(name, false); }
		public static void LoadSceneAdditive(string name) { DoLoadScene(name, true); }
		static void DoLoadScene(string name, bool additive)
		{
			if (!additive)
			{
				// The old roots go before the loader is asked, so an unknown scene name leaves an
				// empty scene. Unity logs the error and keeps the current scene.
				foreach (GameObject root in RootsSnapshot()) if (!root.m_bDontDestroyOnLoad) DestroyNow(root);
				foreach (DestroyEntry d in s_listDestroy.ToArray()) if (d.obj == null) s_listDestroy.Remove(d);
			}
			bool known = SceneLoader != null && SceneLoader(name);
			if (!known) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			if (!additive)
			{
				Application.s_strLoadedLevelName = name;
				Application.s_iLoadedLevel = Application.LevelIndex(name);
				Time.s_fLevelLoadTime = Time.s_fTime;
				foreach (MonoBehaviour b in s_listBehaviours.ToArray())
					if (!b.m_bDestroyed && b.isActiveAndEnabled && Messages.FindMethod(b.GetType(), "OnLevelWasLoaded", true) != null)
						Messages.Call(b, "OnLevelWasLoaded", Application.s_iLoadedLevel, true);
			}
		}

		// ---- quit and reset ----
		internal static void RequestQuit() { QuitRequested = true; }
		/// <summary>OnApplicationQuit to every behaviour, then every object is destroyed (OnDisable, OnDestroy).</summary>
		public static void Quit()
		{
			CallAll("OnApplicationQuit", b => b.m_bAwoken);
			foreach (GameObject root in RootsSnapshot()) DestroyNow(root);
			QuitRequested = true;
		}
		/// <summary>A clean start for a test: every object gone (no callbacks), clock, input, prefs cache and queues reset.</summary>
		public static void Reset()
		{
			WwwLatency = 0;
			foreach (GameObject root in s_listRoots.ToArray())
				foreach (Transform t in root.transform.SubtreeList())
				{
					t.gameObject.m_bDestroyed = true;
					foreach (Component c in t.gameObject.m_listComponents) c.m_bDestroyed = true;
				}
			s_listRoots.Clear(); s_listBehaviours.Clear(); s_listCoroutines.Clear();
			s_listDestroy.Clear(); s_listPendingLoads.Clear(); s_setNotedNames.Clear();
			lock (s_listPendingWWW) s_listPendingWWW.Clear();
			Exceptions.Clear();
			s_fFixedAccumulator = 0; QuitRequested = false; s_bInFrame = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.ResetCache(); Resources.ResetCache(); TouchScreenKeyboard.Reset(); Screen.Reset();
			Application.s_strLoadedLevelName = ""; Application.s_iLoadedLevel = -1;
		}

		/// <summary>Objects of a type in the loaded scene (GameObjects, or components on active objects).</summary>
		internal static IEnumerable<Object> AllSceneObjectsOfType(Type type, bool includeInactive)
		{
			foreach (GameObject root in RootsSnapshot())
				foreach (Transform t in root.transform.SubtreeList())
				{
					GameObject g = t.gameObject;
					if (!includeInactive && !g.activeInHierarchy) continue;
					if (type.IsInstanceOfType(g)) yield return g;
					foreach (Component c in g.m_listComponents.ToArray())
						if (!c.m_bDestroyed && type.IsInstanceOfType(c)) yield return c;
				}
		}
	}
}
