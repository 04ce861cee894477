// Stand-in for the Unity engine's asset loading: Resources, TextAsset, AssetBundle, WWW, AsyncOperation.
//  - Resources.Load: text assets are the files under src/Assets/Resources (matched by path without extension);
//    anything else (prefabs, atlases, sounds, textures) is art that is not in the project: a blank placeholder of the
//    asked type (missing art is a blank placeholder, README.md). The same path gives the same asset each time.
//  - AssetBundle: any file is a bundle; if it is a zip archive its entries are its text assets; every other asset
//    asked for is a blank placeholder. A missing file is an error, as in Unity.
//  - WWW: a real HTTP GET/POST (System.Net.Http) to 127.0.0.1/localhost only; any other host fails at once with an
//    error and nothing is sent. file:// reads the local file. A request is finished at a frame boundary: Host.Frame
//    first waits (bounded) for pending requests, so a WWW started in one frame is done in the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A text or binary file asset.</summary>
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes ?? new byte[0]; }
		/// <summary>The bytes as UTF-8 (a leading byte-order mark is dropped).</summary>
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_bDone = true;
		public bool isDone { get { return m_bDone; } }
		internal static AsyncOperation Done() { return new AsyncOperation(); }
	}
	public class AssetBundleCreateRequest : AsyncOperation { internal AssetBundle m_pBundle; public AssetBundle assetBundle { get { return m_pBundle; } } }

	/// <summary>Blank stand-ins for art that is not in the project.</summary>
	internal static class Placeholders
	{
		/// <summary>
		/// An asset of the asked type: a GameObject is a blank prefab (a scene object: Find and GetComponent hand out
		/// its parts); a component type gives that component on a blank prefab; any other asset type a blank one.
		/// </summary>
		internal static Object Make(string name, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true, true);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true, true);
				return go.GetComponent(type);
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".xml", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static string s_strFolder;
		/// <summary>
		/// What an untyped Resources.Load gives for a path that is not a text asset, by path prefix (the callers cast it:
		/// `Resources.Load("BGM/..") as AudioClip`, `Resources.Load("kakao_noprofile") as Texture`); default GameObject.
		/// </summary>
		public static readonly List<KeyValuePair<string, Type>> UntypedKinds = new List<KeyValuePair<string, Type>>
		{
			new KeyValuePair<string, Type>("BGM/", typeof(AudioClip)),
			new KeyValuePair<string, Type>("Sound/", typeof(AudioClip)),
			new KeyValuePair<string, Type>("Voice/", typeof(AudioClip)),
			new KeyValuePair<string, Type>("kakao_noprofile", typeof(Texture2D)),
		};

		/// <summary>The Resources folder: Host.ResourcesPath, else src/Assets/Resources found walking up from the current folder or the program's.</summary>
		public static string ResourcesFolder()
		{
			if (!string.IsNullOrEmpty(Host.ResourcesPath)) return Host.ResourcesPath;
			if (s_strFolder != null) return s_strFolder;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = System.IO.Path.Combine(d.FullName, "src", "Assets", "Resources");
					if (Directory.Exists(p)) return s_strFolder = p;
				}
			return null;
		}

		/// <summary>The file of a text asset at a Resources path ("Text/X" -> Text/X.txt), or null.</summary>
		public static string TextAssetFile(string path)
		{
			string root = ResourcesFolder();
			if (root == null || string.IsNullOrEmpty(path)) return null;
			string rel = path.Replace('\\', '/').Trim('/');
			string dir = System.IO.Path.Combine(root, System.IO.Path.GetDirectoryName(rel) ?? "");
			string file = System.IO.Path.GetFileName(rel);
			if (!Directory.Exists(dir))
			{
				// Unity's asset paths are case-insensitive: try the folders again ignoring case
				dir = root;
				foreach (string part in (System.IO.Path.GetDirectoryName(rel) ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string next = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(x => string.Equals(System.IO.Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase)) : null;
					if (next == null) return null;
					dir = next;
				}
			}
			string[] files = Directory.GetFiles(dir).Where(f => s_textExtensions.Contains(System.IO.Path.GetExtension(f).ToLowerInvariant())).ToArray();
			return files.FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == file)
				?? files.FirstOrDefault(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Called with (path, blank prefab) when a GameObject placeholder is made for a Resources path, so the player can give it
		/// the parts its prefab carried that scripts find only by their components, not by name (stubs/Player PrefabParts.cs).
		/// </summary>
		public static Action<string, GameObject> PrefabMade;

		public static Object Load(string path) { return Load(path, null); }
		/// <summary>
		/// A text asset when one is asked for (or nothing is) and the file exists; otherwise a placeholder of the asked type
		/// (untyped: by UntypedKinds, else GameObject). One asset per path: a component type gives that component of the
		/// same placeholder prefab that `Load(path) as GameObject` gives.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance;
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = TextAssetFile(path);
				if (file != null) return Cached(path, typeof(TextAsset), () => new TextAsset(System.IO.Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
				if (type == typeof(TextAsset)) { Debug.LogWarning("Resources.Load: no text asset at '" + path + "'"); return null; }
			}
			if (type == null || type == typeof(Object))
			{
				type = typeof(GameObject);
				foreach (KeyValuePair<string, Type> kind in UntypedKinds)
					if (path.StartsWith(kind.Key, StringComparison.OrdinalIgnoreCase)) { type = kind.Value; break; }
			}
			string name = System.IO.Path.GetFileName(path.TrimEnd('/'));
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = (GameObject)Cached(path, typeof(GameObject), () => Prefab(path, name));
				return go.GetComponent(type);
			}
			return Cached(path, type, () => type == typeof(GameObject) ? Prefab(path, name) : Placeholders.Make(name, type));
		}
		static Object Prefab(string path, string name)
		{
			GameObject go = (GameObject)Placeholders.Make(name, typeof(GameObject));
			if (PrefabMade != null) PrefabMade(path, go);
			return go;
		}
		static Object Cached(string path, Type kind, Func<Object> make)
		{
			string key = path + "|" + kind.FullName;
			Object o;
			if (s_cache.TryGetValue(key, out o) && o != null) return o;
			o = make();
			if (o != null) s_cache[key] = o;
			return o;
		}
		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void ResetCache() { s_cache.Clear(); s_strFolder = null; }
	}

	/// <summary>A bundle file: its zip entries are its text assets; other assets are blank placeholders.</summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		bool m_bUnloaded;

		internal AssetBundle(string name, byte[] data)
		{
			this.name = name;
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (Stream s = e.Open()) using (MemoryStream ms = new MemoryStream()) { s.CopyTo(ms); m_entries[System.IO.Path.GetFileNameWithoutExtension(e.Name)] = ms.ToArray(); }
					}
			}
			catch (InvalidDataException) { }
		}

		/// <summary>Reads a bundle file; null (with Unity's error) if the file is missing.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (path == null || !File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return new AssetBundle(System.IO.Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
		}
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest { m_pBundle = CreateFromMemoryImmediate(binary) }; }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary == null ? null : new AssetBundle("memory", binary); }

		/// <summary>A zip entry of that name as a TextAsset; other asked types a placeholder, one per name (see Resources.Load).</summary>
		public Object Load(string name, Type type)
		{
			if (m_bUnloaded || name == null) return null;
			byte[] data;
			if ((type == null || type == typeof(Object) || type == typeof(TextAsset)) && m_entries.TryGetValue(name, out data))
				return Cached(name, typeof(TextAsset), () => new TextAsset(name, data));
			if (type == typeof(TextAsset)) return null;
			if (type == null || type == typeof(Object)) type = typeof(GameObject);
			if (typeof(Component).IsAssignableFrom(type))
				return ((GameObject)Cached(name, typeof(GameObject), () => Placeholders.Make(name, typeof(GameObject)))).GetComponent(type);
			return Cached(name, type, () => Placeholders.Make(name, type));
		}
		Object Cached(string name, Type kind, Func<Object> make)
		{
			string key = name + "|" + kind.FullName;
			Object o;
			if (m_loaded.TryGetValue(key, out o) && o != null) return o;
			o = make();
			if (o != null) m_loaded[key] = o;
			return o;
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_bUnloaded = true;
			if (unloadAllLoadedObjects) foreach (Object o in m_loaded.Values) if (!(o is GameObject)) o.m_bDestroyed = true;
			m_loaded.Clear();
		}
	}

	/// <summary>Unity 4's WWW (see the top of this file).</summary>
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };
		readonly string m_strUrl;
		Task<Tuple<int, string, byte[], Dictionary<string, string>>> m_task;
		bool m_bDone;
		float m_fSentAt = Time.time;
		string m_strError;
		byte[] m_bytes = new byte[0];
		Dictionary<string, string> m_headers = new Dictionary<string, string>();
		AssetBundle m_pBundle;

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_strUrl = url ?? "";
			Start(postData, headers);
		}

		void Start(byte[] postData, Dictionary<string, string> headers)
		{
			string url = m_strUrl.Trim();
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = LocalPath(url);
				if (File.Exists(path)) { m_bytes = File.ReadAllBytes(path); m_headers["STATUS"] = "HTTP/1.1 200 OK"; }
				else m_strError = "Couldn't open file " + path;
				m_bDone = true;
				return;
			}
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				m_strError = "<url> malformed"; m_bDone = true; return;
			}
			if (!Host.AllowedHosts.Contains(uri.Host))
			{
				// No network here (README.md, "Start"): refuse at once and send nothing.
				Debug.LogWarning("WWW: not sent (no network beyond this machine): " + url);
				m_strError = "Could not resolve host: " + uri.Host; m_bDone = true; return;
			}
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}
			m_task = Send(req);
			lock (Host.s_listPendingWWW) Host.s_listPendingWWW.Add(this);
		}

		static async Task<Tuple<int, string, byte[], Dictionary<string, string>>> Send(HttpRequestMessage req)
		{
			using (HttpResponseMessage res = await s_http.SendAsync(req).ConfigureAwait(false))
			{
				byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				Dictionary<string, string> h = new Dictionary<string, string>();
				foreach (var kv in res.Headers.Concat(res.Content.Headers)) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
				h["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
				return Tuple.Create((int)res.StatusCode, res.ReasonPhrase, body, h);
			}
		}

		static string LocalPath(string url)
		{
			string p = url.Substring("file://".Length);
			try { p = Uri.UnescapeDataString(p); } catch (Exception) { }
			if (p.Length >= 3 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
			return p;
		}

		/// <summary>Fills the answer once the request has finished (called by the frame loop).</summary>
		void Complete()
		{
			try
			{
				var r = m_task.GetAwaiter().GetResult();
				m_bytes = r.Item3; m_headers = r.Item4;
				if (r.Item1 >= 400) m_strError = r.Item1 + " " + r.Item2;
			}
			catch (Exception e)
			{
				Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
				if (inner is TaskCanceledException) m_strError = "Request timeout";
				else
				{
					Uri u; Uri.TryCreate(m_strUrl, UriKind.Absolute, out u);
					m_strError = u != null ? "Failed to connect to " + u.Host + " port " + u.Port + ": " + (inner.InnerException ?? inner).Message : inner.Message;
				}
			}
			m_bDone = true;
			// Unity does not log failed requests; a stand-in run is easier to follow when it says, once per address, that
			// nothing answered (the game retries such requests forever).
			Uri uri; Uri.TryCreate(m_strUrl, UriKind.Absolute, out uri);
			string where = uri == null ? m_strUrl : uri.Host + ":" + uri.Port;
			lock (s_setFailing)
			{
				if (m_strError == null) s_setFailing.Remove(where);
				else if (s_setFailing.Add(where)) Debug.LogWarning("WWW failed: " + m_strUrl + ": " + m_strError);
			}
		}
		static readonly HashSet<string> s_setFailing = new HashSet<string>();

		/// <summary>Waits, up to <paramref name="seconds"/> of real time in all, for the pending requests, and completes the finished ones.</summary>
		internal static void WaitForPending(float seconds)
		{
			WWW[] pending;
			lock (Host.s_listPendingWWW) pending = Host.s_listPendingWWW.ToArray();
			if (pending.Length == 0) return;
			try { Task.WaitAll(pending.Select(w => (Task)w.m_task).ToArray(), TimeSpan.FromSeconds(seconds)); } catch (Exception) { }
			foreach (WWW w in pending)
				if (w.m_task.IsCompleted && Time.time >= w.m_fSentAt + Host.WwwLatency)
				{
					w.Complete();
					lock (Host.s_listPendingWWW) Host.s_listPendingWWW.Remove(w);
				}
		}

		public string url { get { return m_strUrl; } }
		public bool isDone { get { return m_bDone; } }
		public float progress { get { return m_bDone ? 1f : 0f; } }
		public int size { get { return m_bDone ? m_bytes.Length : 0; } }
		public string error { get { return m_bDone ? m_strError : null; } }
		public byte[] bytes { get { return m_bDone ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_bDone) return "";
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		/// <summary>The answer as an asset bundle (any file is a bundle), null on error or before it is done.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_bDone || !string.IsNullOrEmpty(m_strError)) return null;
				if (m_pBundle == null) m_pBundle = new AssetBundle(System.IO.Path.GetFileNameWithoutExtension(m_strUrl), m_bytes);
				return m_pBundle;
			}
		}
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (m_bDone) t.LoadImage(m_bytes); return t; } }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { AudioClip c = new AudioClip(); c.name = System.IO.Path.GetFileNameWithoutExtension(m_strUrl); return c; }
		public void Dispose() { }

		/// <summary>As WWW but for a bundle: the answer's assetBundle (cache and version are not kept here).</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>Unity's URL escaping: '+' for space, %xx (lower-case hex) for bytes outside letters, digits and -_.*</summary>
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s.Length == 0) return "";
			StringBuilder b = new StringBuilder();
			foreach (byte c in e.GetBytes(s))
			{
				if (c == ' ') b.Append('+');
				else if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') b.Append((char)c);
				else b.Append('%').Append(c.ToString("x2"));
			}
			return b.ToString();
		}
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s.IndexOf('%') < 0 && s.IndexOf('+') < 0) return s;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length + 0 && i + 2 <= s.Length - 1 + 0 && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) { bytes.Add(System.Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
	}
}
