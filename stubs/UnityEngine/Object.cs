// Stand-in for the Unity engine (UnityEngine.dll): Object, GameObject, Component, Transform, Behaviour.
// The plain real behaviour of Unity's object model, run in-process without a native engine:
//  - a GameObject/Transform tree with names, active flags, parent/child, Find, Instantiate (deep copy) and
//    Destroy (at frame end), DontDestroyOnLoad; components with Unity's lifecycle (see Runtime.cs);
//  - "scene objects" (SceneRules in Runtime.cs): the scenes and prefabs of the
//    game are not in the project, so Find hands out blank objects for missing parts of a path, and
//    GetComponent<T>() on such an object adds the T that the prefab would have carried.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0 }
	public enum Space { World = 0, Self = 1 }

	/// <summary>Base of everything the engine holds. A destroyed object compares equal to null, as in Unity.</summary>
	public class Object
	{
		static int s_iNextID = 1;
		internal int m_iInstanceID = s_iNextID++;
		internal bool m_bDestroyed;
		string m_strName = "";

		public virtual string name { get { return m_strName; } set { m_strName = value ?? ""; } }

		public override int GetHashCode() { return m_iInstanceID; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null) return false;
			return CompareBaseObjects(this, o);
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNullOrDestroyed(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }
		static bool CompareBaseObjects(Object a, Object b)
		{
			bool an = IsNullOrDestroyed(a), bn = IsNullOrDestroyed(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return !IsNullOrDestroyed(o); }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNullOrDestroyed(obj)) Host.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNullOrDestroyed(obj)) Host.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_bDontDestroyOnLoad = true;
		}

		// ---- copies ----
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }

		// ---- lookups over the loaded scene ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Host.AllSceneObjectsOfType(type, false)) return o;
			return null;
		}
		/// <summary>Returns an array whose element type is <paramref name="type"/>, so `as T[]` works as in Unity.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>(Host.AllSceneObjectsOfType(type, false));
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}

	/// <summary>Engine attribute stand-ins (only markers here).</summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	/// <summary>A node of the scene: name, tag, layer, active flag, a Transform and components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_listComponents = new List<Component>();
		internal Transform m_pTransform;
		internal bool m_bActiveSelf = true;
		/// <summary>Stands for something a scene or prefab would hold (SceneRules); see GetComponent.</summary>
		internal bool m_bSceneObject;
		/// <summary>A prefab/asset: not in the scene, runs no lifecycle (only its Instantiate copies do).</summary>
		internal bool m_bAsset;
		internal bool m_bDontDestroyOnLoad;
		/// <summary>The frame it was made in; a part rule 1 makes up takes its parent's (it was there as long as the parent).</summary>
		internal int m_iMadeFrame = Time.frameCount;
		string m_strTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false) { Host.NoteCodeMadeName(name); }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool sceneObject, bool asset)
		{
			this.name = name;
			m_bSceneObject = sceneObject;
			m_bAsset = asset;
			m_pTransform = new Transform();
			m_pTransform.m_pGameObject = this;
			m_listComponents.Add(m_pTransform);
			if (!asset) Host.RegisterRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_pTransform; } }
		public int layer { get; set; }
		public string tag { get { return m_strTag; } set { m_strTag = value ?? "Untagged"; } }
		public bool CompareTag(string t) { return m_strTag == t; }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_pTransform; t != null; t = t.m_pParent)
					if (!t.m_pGameObject.m_bActiveSelf || t.m_pGameObject.m_bDestroyed) return false;
				return true;
			}
		}
		internal bool IsAsset { get { return m_pTransform.root.m_pGameObject.m_bAsset; } }

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			m_bActiveSelf = value;
			Host.RefreshActivation(this);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Unity 4's AddComponent(string): the class by name, searched in the game's and the plug-in assemblies.</summary>
		public Component AddComponent(string className)
		{
			Type t = Host.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid type: " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType)) throw new ArgumentException("AddComponent: not a component type: " + componentType);
			if (componentType == typeof(Transform)) return m_pTransform;
			Type real = Host.ConcreteTypeFor(componentType);
			if (real == null) { Debug.LogError("Cannot add component of abstract type " + componentType.Name); return null; }
			Component c = (Component)Activator.CreateInstance(real, true);
			c.m_pGameObject = this;
			m_listComponents.Add(c);
			Host.OnComponentAdded(c);
			return c;
		}

		internal Component GetComponentNoAdd(Type type)
		{
			foreach (Component c in m_listComponents)
				if (!c.m_bDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		/// <summary>Finds a component; on a scene object lacking one, adds it per rule 2 (SceneRules.ShouldAdd).</summary>
		public Component GetComponent(Type type)
		{
			Component c = GetComponentNoAdd(type);
			if (c == null && SceneRules.ShouldAdd(this, type)) { c = AddComponent(SceneRules.NamedScript(this, type)); SceneRules.StartIfSceneRan(c); }
			return c;
		}
		/// <summary>Unity 4's GetComponent(string): by class name.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_listComponents)
				if (!c.m_bDestroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			Type t = Host.FindComponentType(type);
			return t == null ? null : GetComponent(t);
		}
		public T[] GetComponents<T>() { return ToArray<T>(typeof(T), Collect(typeof(T), false, true, false)); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		/// <summary>Depth-first over active children; on a scene object with none anywhere, the object itself gets one (rule 2).</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Collect(type, true, includeInactive, false)) return c;
			if (SceneRules.ShouldAdd(this, type)) return AddComponent(type);
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(typeof(T), Collect(typeof(T), true, includeInactive, false)); }

		IEnumerable<Component> Collect(Type type, bool children, bool includeInactive, bool parents)
		{
			List<Component> result = new List<Component>();
			if (parents)
			{
				for (Transform t = m_pTransform; t != null; t = t.m_pParent)
					if (includeInactive || t.m_pGameObject.activeInHierarchy)
						foreach (Component c in t.m_pGameObject.m_listComponents)
							if (!c.m_bDestroyed && type.IsInstanceOfType(c)) result.Add(c);
				return result;
			}
			if (!children)
			{
				foreach (Component c in m_listComponents) if (!c.m_bDestroyed && type.IsInstanceOfType(c)) result.Add(c);
				return result;
			}
			foreach (Transform t in m_pTransform.SubtreeList())
			{
				if (!includeInactive && !t.m_pGameObject.activeInHierarchy && !t.m_pGameObject.IsAsset) continue;
				foreach (Component c in t.m_pGameObject.m_listComponents) if (!c.m_bDestroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result;
		}
		static T[] ToArray<T>(Type type, IEnumerable<Component> list)
		{
			List<Component> l = new List<Component>(list);
			Type elem = typeof(T) == typeof(Component) && typeof(Component).IsAssignableFrom(type) ? type : typeof(T);
			Array arr = Array.CreateInstance(elem, l.Count);
			for (int i = 0; i < l.Count; i++) arr.SetValue(l[i], i);
			return (T[])(object)arr;
		}

		// ---- Unity 4 shortcuts ----
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }

		// ---- lookups ----
		/// <summary>
		/// By name anywhere in the loaded scene (active objects), or by path ("A/B/C", "/A/B" from a root).
		/// A missing part is made as a blank scene object (SceneRules, rule 1), except names that only a scene load or
		/// the game's own code create (SceneRules.MayMakeForFind): for those the answer is null, as in Unity.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			GameObject first = null;
			foreach (GameObject root in Host.RootsSnapshot())
				if (root.name == parts[0] && root.activeInHierarchy) { first = root; break; }
			if (first == null && !fromRoot)
			{
				foreach (GameObject root in Host.RootsSnapshot())
				{
					foreach (Transform t in root.transform.SubtreeList())
						if (t.m_pGameObject.name == parts[0] && t.m_pGameObject.activeInHierarchy) { first = t.m_pGameObject; break; }
					if (first != null) break;
				}
			}
			bool make = SceneRules.MayMakeForFind(parts);
			if (first == null)
			{
				if (!make) return null;
				first = new GameObject(parts[0], true, false);
			}
			if (parts.Length == 1) return first;
			Transform found = first.transform.Find(string.Join("/", parts, 1, parts.Length - 1), make);
			return found == null ? null : found.gameObject;
		}
	}

	/// <summary>Something attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_pGameObject;

		public GameObject gameObject { get { return m_pGameObject; } }
		public Transform transform { get { return m_pGameObject == null ? null : m_pGameObject.m_pTransform; } }
		public override string name { get { return m_pGameObject == null ? "" : m_pGameObject.name; } set { if (m_pGameObject != null) m_pGameObject.name = value; } }
		public bool CompareTag(string t) { return m_pGameObject.CompareTag(t); }

		public T GetComponent<T>() { return m_pGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_pGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_pGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_pGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_pGameObject.GetComponentsInChildren<T>(); }

		public Collider collider { get { return m_pGameObject.collider; } }
		public AudioSource audio { get { return m_pGameObject.audio; } }

		public void SendMessage(string methodName) { m_pGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_pGameObject.SendMessage(methodName, value); }
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;
		/// <summary>Lifecycle bookkeeping (Runtime.cs): Awake called, OnEnable in force, Start called.</summary>
		internal bool m_bAwoken, m_bCallbacksOn, m_bStarted;
		public bool enabled
		{
			get { return m_bEnabled; }
			set { if (m_bEnabled == value) return; m_bEnabled = value; if (m_pGameObject != null) Host.RefreshActivation(m_pGameObject); }
		}
		public bool isActiveAndEnabled { get { return m_bEnabled && m_pGameObject != null && m_pGameObject.activeInHierarchy; } }
	}

	/// <summary>Position, rotation and scale, and the parent/child tree.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_pParent;
		internal readonly List<Transform> m_listChildren = new List<Transform>();
		Vector3 m_vLocalPosition = Vector3.zero;
		Quaternion m_qLocalRotation = Quaternion.identity;
		Vector3 m_vLocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
		public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }
		public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }

		public Vector3 position
		{
			get { return m_pParent == null ? m_vLocalPosition : m_pParent.TransformPoint(m_vLocalPosition); }
			set { localPosition = m_pParent == null ? value : m_pParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_pParent == null ? m_qLocalRotation : m_pParent.rotation * m_qLocalRotation; }
			set { localRotation = m_pParent == null ? value : Quaternion.Inverse(m_pParent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { Vector3 s = m_vLocalScale; return m_pParent == null ? s : Vector3.Scale(m_pParent.lossyScale, s); }
		}
		public Matrix4x4 localToWorldMatrix
		{
			get { Matrix4x4 m = Matrix4x4.TRS(m_vLocalPosition, m_qLocalRotation, m_vLocalScale); return m_pParent == null ? m : m_pParent.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = rotation * (Quaternion.Inverse(rotation) * q * rotation);
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		// ---- tree ----
		/// <summary>Setting the parent keeps the world position, rotation and scale, as Unity does.</summary>
		public Transform parent { get { return m_pParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_pParent)) return;
			for (Transform a = p; a != null; a = a.m_pParent) if (ReferenceEquals(a, this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool wasRoot = m_pParent == null;
			if (m_pParent != null) m_pParent.m_listChildren.Remove(this);
			m_pParent = p;
			if (p != null) p.m_listChildren.Add(this);
			if (wasRoot && p != null) Host.UnregisterRoot(m_pGameObject);
			if (p == null && !m_pGameObject.m_bAsset) Host.RegisterRoot(m_pGameObject);
			if (worldPositionStays)
			{
				localPosition = p == null ? wp : p.InverseTransformPoint(wp);
				localRotation = p == null ? wr : Quaternion.Inverse(p.rotation) * wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Host.RefreshActivation(m_pGameObject);
		}
		/// <summary>Parenting without keeping world values and without lifecycle calls (Instantiate builds copies so).</summary>
		internal void AttachRaw(Transform p)
		{
			if (m_pParent != null) m_pParent.m_listChildren.Remove(this); else Host.UnregisterRoot(m_pGameObject);
			m_pParent = p;
			if (p != null) p.m_listChildren.Add(this); else Host.RegisterRoot(m_pGameObject);
		}
		static float Div(float a, float b) { return Mathf.Abs(b) < 1e-12f ? a : a / b; }

		public Transform root { get { Transform t = this; while (t.m_pParent != null) t = t.m_pParent; return t; } }
		public int childCount { get { return m_listChildren.Count; } }
		public Transform GetChild(int index) { return m_listChildren[index]; }
		public IEnumerator GetEnumerator() { return m_listChildren.ToArray().GetEnumerator(); }

		/// <summary>
		/// The child at a relative path ("A/B/C"; ".." is the parent). Where a part is missing under a scene object,
		/// a blank scene object is made for it (SceneRules, rule 1); under the game's own `new GameObject`s the answer is null.
		/// </summary>
		public Transform Find(string name) { return Find(name, true); }
		public Transform FindChild(string name) { return Find(name, true); }
		internal Transform Find(string path, bool makeMissing)
		{
			if (path == null) return null;
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t.m_pParent; if (t == null) return null; continue; }
				Transform next = null;
				foreach (Transform c in t.m_listChildren) if (c.m_pGameObject.name == part && !c.m_bDestroyed) { next = c; break; }
				if (next == null)
				{
					if (!makeMissing || !SceneRules.MayMakeChild(t)) return null;
					GameObject go = new GameObject(part, true, t.m_pGameObject.IsAsset);
					go.m_iMadeFrame = t.m_pGameObject.m_iMadeFrame;
					go.m_pTransform.SetParent(t, false);
					if (SceneRules.StartsInactive(go.m_pTransform)) go.m_bActiveSelf = false;
					next = go.m_pTransform;
				}
				t = next;
			}
			return t;
		}

		/// <summary>This transform and every one under it, depth first (parents before children).</summary>
		internal List<Transform> SubtreeList()
		{
			List<Transform> list = new List<Transform>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(this);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t);
				for (int i = t.m_listChildren.Count - 1; i >= 0; i--) stack.Push(t.m_listChildren[i]);
			}
			return list;
		}
		/// <summary>The names from the root down to this one, joined by '/'.</summary>
		internal string Path() { return m_pParent == null ? name : m_pParent.Path() + "/" + name; }
	}
}
