// Stand-in for the Unity engine's built-in components and assets: audio, colliders, renderers, meshes, materials,
// textures, fonts, cameras, animation, particles, physics queries, GUI elements. Nothing is drawn or heard; each keeps
// the state scripts set and read (an AudioSource "plays" its clip for the clip's length on the game clock, a Camera
// maps screen and world points with its real projection, a Texture2D keeps its pixels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum LightType { Spot, Directional, Point, Area }
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

	// ---------------- audio ----------------
	/// <summary>A sound. A placeholder clip (art not in the project) lasts PlaceholderLength seconds.</summary>
	public class AudioClip : Object
	{
		public static float PlaceholderLength = 1f;
		internal float m_fLength = -1f;
		public float length { get { return m_fLength >= 0 ? m_fLength : PlaceholderLength; } }
		public int samples { get { return (int)(length * frequency); } }
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }
		public bool isReadyToPlay { get { return true; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		public bool GetData(float[] data, int offsetSamples) { return true; }
		public bool SetData(float[] data, int offsetSamples) { return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return new AudioClip { name = name, m_fLength = lengthSamples / (float)Math.Max(1, frequency) }; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return Create(name, lengthSamples, channels, frequency, false, stream); }
	}

	/// <summary>Plays nothing aloud: isPlaying is true while the clip would be heard (its length on the unscaled clock, or until Stop when looping).</summary>
	public class AudioSource : Behaviour
	{
		float m_fStart, m_fPausedAt = -1f;
		bool m_bPlaying;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float pan { get; set; }
		public float panStereo { get; set; }
		public float panLevel { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float dopplerLevel { get; set; } = 1f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool bypassEffects { get; set; }
		/// <summary>The last clip started with PlayOneShot (for tests).</summary>
		public AudioClip lastOneShot { get; private set; }
		float Length { get { return clip == null ? 0f : clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)); } }
		public bool isPlaying
		{
			get
			{
				if (!m_bPlaying || m_fPausedAt >= 0f || clip == null) return false;
				if (loop) return true;
				return Time.unscaledTime - m_fStart < Length;
			}
		}
		public float time { get { return clip == null ? 0f : (m_bPlaying ? (Time.unscaledTime - m_fStart) % Mathf.Max(0.0001f, Length) : 0f); } set { m_fStart = Time.unscaledTime - value; } }
		public int timeSamples { get { return (int)(time * 44100); } set { time = value / 44100f; } }
		public void Play() { m_bPlaying = true; m_fPausedAt = -1f; m_fStart = Time.unscaledTime; }
		public void Play(ulong delay) { Play(); m_fStart += delay / 44100f; }
		public void PlayDelayed(float delay) { Play(); m_fStart += delay; }
		public void PlayScheduled(double time) { Play(); }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		public void Stop() { m_bPlaying = false; m_fPausedAt = -1f; }
		public void Pause() { if (m_bPlaying) m_fPausedAt = Time.unscaledTime; }
		public void UnPause() { if (m_fPausedAt >= 0f) { m_fStart += Time.unscaledTime - m_fPausedAt; m_fPausedAt = -1f; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// ---------------- physics ----------------
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { Vector3 s = Vector3.Scale(size, transform.lossyScale); return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
	}
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public int direction { get; set; } = 1; }
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
	public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } public float staticFriction { get; set; } }
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(Vector3 torque) { }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { }
		public void WakeUp() { }
	}
	public class Collider2D : Behaviour { public bool isTrigger { get; set; } public Vector2 offset { get; set; } }
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; public Vector2 center { get { return offset; } set { offset = value; } } }
	public class Rigidbody2D : Component { public Vector2 velocity { get; set; } public bool isKinematic { get; set; } public float gravityScale { get; set; } = 1f; }
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}
	/// <summary>Nothing is physical here: ray casts hit nothing.</summary>
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float distance) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { }
	}
	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : ""; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	// ---------------- rendering ----------------
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name) { int id; if (!s_ids.TryGetValue(name, out id)) s_ids[name] = id = s_ids.Count + 1; return id; }
		public int renderQueue { get; set; } = 2000;
		public bool isSupported { get { return true; } }
		public static int globalMaximumLOD { get; set; }
		public static void SetGlobalColor(string name, Color c) { }
		public static void SetGlobalFloat(string name, float f) { }
		public static void SetGlobalTexture(string name, Texture t) { }
		public static void SetGlobalVector(string name, Vector4 v) { }
	}

	/// <summary>A material keeps the properties set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		int m_iRenderQueue = -1;
		public Material() { shader = Shader.Find("Diffuse"); }
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { if (source != null) { shader = source.shader; name = source.name; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; m_iRenderQueue = source.m_iRenderQueue; } }
		public Material(string contents) { shader = Shader.Find("Diffuse"); }
		public Shader shader { get; set; }
		public int renderQueue { get { return m_iRenderQueue >= 0 ? m_iRenderQueue : shader == null ? 2000 : shader.renderQueue; } set { m_iRenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public string[] shaderKeywords { get; set; } = new string[0];
		public int passCount { get { return 1; } }
		T Get<T>(string n, T def) { object v; return m_props.TryGetValue(n, out v) && v is T ? (T)v : def; }
		public bool HasProperty(string n) { return true; }
		public void SetColor(string n, Color c) { m_props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float f) { m_props[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int i) { m_props[n] = (float)i; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetVector(string n, Vector4 v) { m_props[n] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetTexture(string n, Texture t) { m_props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 o) { m_props[n + "_ST_o"] = o; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_o", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 s) { m_props[n + "_ST_s"] = s; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST_s", Vector2.one); }
		public void SetMatrix(string n, Matrix4x4 m) { m_props[n] = m; }
		public void CopyPropertiesFromMaterial(Material m) { if (m != null) foreach (var kv in m.m_props) m_props[kv.Key] = kv.Value; }
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		internal int m_iWidth = 2, m_iHeight = 2;
		public virtual int width { get { return m_iWidth; } set { m_iWidth = value; } }
		public virtual int height { get { return m_iHeight; } set { m_iHeight = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	/// <summary>Keeps its pixels; LoadImage reads the size from a PNG or JPEG header (the pixels stay blank).</summary>
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_iWidth = Math.Max(1, width); m_iHeight = Math.Max(1, height); this.format = format; m_pixels = new Color[m_iWidth * m_iHeight]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray()); return t; } }
		public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, m_iWidth - 1); y = Mathf.Clamp(y, 0, m_iHeight - 1); return m_pixels[y * m_iWidth + x]; }
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_iWidth), (int)(v * m_iHeight)); }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_iWidth && y < m_iHeight) m_pixels[y * m_iWidth + x] = c; }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public Color32[] GetPixels32() { return m_pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public void SetPixels32(Color32[] colors) { if (colors != null) SetPixels(colors.Select(c => (Color)c).ToArray()); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_iWidth = Math.Max(1, width); m_iHeight = Math.Max(1, height); m_pixels = new Color[m_iWidth * m_iHeight]; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		public void Compress(bool highQuality) { }
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				Resize(BigEndian(data, 16), BigEndian(data, 20));
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); return true; }
					i += 2 + len;
				}
			}
			return false;
		}
		static int BigEndian(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		/// <summary>An 8-bit RGBA PNG of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			System.IO.MemoryStream raw = new System.IO.MemoryStream();
			for (int y = m_iHeight - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_iWidth; x++) { Color32 c = m_pixels[y * m_iWidth + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			System.IO.MemoryStream z = new System.IO.MemoryStream();
			using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			System.IO.MemoryStream png = new System.IO.MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutBE(ihdr, 0, m_iWidth); PutBE(ihdr, 4, m_iHeight); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void PutBE(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; PutBE(len, 0, data.Length); s.Write(len, 0, 4);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type); s.Write(t, 0, 4); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in t.Concat(data)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			crc ^= 0xFFFFFFFF;
			byte[] c = new byte[4]; PutBE(c, 0, (int)crc); s.Write(c, 0, 4);
		}
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_iWidth = width; m_iHeight = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public int depth { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public static RenderTexture GetTemporary(int w, int h) { return new RenderTexture(w, h, 0); }
		public static RenderTexture GetTemporary(int w, int h, int depth) { return new RenderTexture(w, h, depth); }
		public static void ReleaseTemporary(RenderTexture t) { }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public Vector2 pivot { get; set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public struct CharacterInfo
	{
		public int index; public Rect uv; public Rect vert; public float width; public int size; public FontStyle style; public bool flipped;
		public int advance { get { return (int)width; } set { width = value; } }
	}
	/// <summary>A font: every character is as wide as half its size (nothing is measured from glyphs here).</summary>
	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public string[] fontNames { get; set; } = new string[0];
		public bool dynamic { get { return true; } }
		public int fontSize { get; set; } = 16;
		public int lineHeight { get { return fontSize; } }
		public int ascent { get { return fontSize * 4 / 5; } }
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
		public static event Action<Font> textureRebuilt;
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			if (size <= 0) size = fontSize;
			info = new CharacterInfo { index = ch, size = size, style = style, width = size / 2f, uv = new Rect(0, 0, 0, 0), vert = new Rect(0, 0, size / 2f, -size) };
			return true;
		}
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
		public static string[] GetOSInstalledFontNames() { return new string[0]; }
		internal static void RaiseRebuilt(Font f) { if (textureRebuilt != null) textureRebuilt(f); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }
		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { normals = Enumerable.Repeat(Vector3.back, vertices.Length).ToArray(); }
		public void Optimize() { }
		public void MarkDynamic() { }
		public int[] GetTriangles(int submesh) { return triangles; }
		public void SetTriangles(int[] t, int submesh) { triangles = t; }
		public int[] GetIndices(int submesh) { return triangles; }
	}
	public class MeshFilter : Component
	{
		Mesh m_pMesh;
		public Mesh sharedMesh { get { return m_pMesh; } set { m_pMesh = value; } }
		public Mesh mesh { get { if (m_pMesh == null) m_pMesh = new Mesh(); return m_pMesh; } set { m_pMesh = value; } }
	}
	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public ShadowCastingMode shadowCastingMode { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public int lightmapIndex { get; set; } = -1;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = value == null ? new Material[0] : new[] { value }; } }
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value ?? new Material[0]; } }
		/// <summary>Unity gives an instance of the shared material on first access.</summary>
		public Material material
		{
			get { if (m_materials.Length == 0) m_materials = new[] { new Material() }; return m_materials[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }
		public void BakeMesh(Mesh mesh) { }
	}
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public class TrailRenderer : Renderer { public float time { get; set; } = 5f; public float startWidth { get; set; } = 1f; public float endWidth { get; set; } }
	public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; }

	/// <summary>
	/// A camera with its real projection: orthographic (as NGUI's UI cameras) or perspective; pixel size from Screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera current { get; set; }
		/// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Host.AllSceneObjectsOfType(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = -10f;
		public float farClipPlane { get; set; } = 10f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Depth;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; }
		public bool hdr { get; set; }
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } set { } }
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; } }
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromLocal(Vector3 local) { return transform.position + transform.rotation * local; }
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToLocal(position);
			if (orthographic) return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Max(1e-6f, l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			if (orthographic) return FromLocal(new Vector3((p.x - 0.5f) * 2f * orthographicSize * aspect, (p.y - 0.5f) * 2f * orthographicSize, p.z));
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			return FromLocal(new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		public void Render() { }
		public void ResetAspect() { }
		public static void SetupCurrent(Camera cur) { current = cur; }
	}
	public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1f; public float range { get; set; } = 10f; public LightType type { get; set; } = LightType.Point; }
	public class GUIElement : Behaviour { public bool HitTest(Vector3 screenPosition) { return false; } public bool HitTest(Vector3 screenPosition, Camera camera) { return false; } }
	public class GUIText : GUIElement { public string text { get; set; } = ""; public Font font { get; set; } public Color color { get; set; } = Color.white; public int fontSize { get; set; } public Material material { get; set; } public TextAnchor anchor { get; set; } }
	public class GUITexture : GUIElement { public Texture texture { get; set; } public Color color { get; set; } = Color.gray; public Rect pixelInset { get; set; } }
	public class GUILayer : Behaviour { }
	public class FlareLayer : Behaviour { }

	// ---------------- animation ----------------
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public void SampleAnimation(GameObject go, float time) { }
		public void AddEvent(AnimationEvent evt) { }
	}
	public class AnimationEvent { public string functionName { get; set; } public float time { get; set; } public string stringParameter { get; set; } public int intParameter { get; set; } public float floatParameter { get; set; } }
	public class AnimationState
	{
		internal AnimationClip m_pClip; internal string m_strName;
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public float normalizedSpeed { get; set; } = 1f;
		public float length { get { return m_pClip == null ? 0f : m_pClip.length; } }
		public int layer { get; set; }
		public AnimationClip clip { get { return m_pClip; } }
		public string name { get { return m_strName; } set { m_strName = value; } }
		public AnimationBlendMode blendMode { get; set; }
	}
	/// <summary>Legacy Animation: playing lasts the clip's length on the game clock (placeholder clips: 1 s).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		string m_strPlaying; float m_fStart;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationState this[string name] { get { AnimationState s = m_states.FirstOrDefault(x => x.name == name); if (s == null) { s = new AnimationState { m_strName = name, m_pClip = new AnimationClip { name = name } }; m_states.Add(s); } return s; } }
		public bool isPlaying { get { return m_strPlaying != null && IsPlaying(m_strPlaying); } }
		public bool IsPlaying(string name)
		{
			if (m_strPlaying != name) return false;
			AnimationState s = this[name];
			WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
			return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Time.time - m_fStart < s.length / Mathf.Max(0.0001f, Mathf.Abs(s.speed));
		}
		public bool Play() { return Play(clip != null ? clip.name : m_states.Count > 0 ? m_states[0].name : "default"); }
		public bool Play(string animation) { m_strPlaying = animation; m_fStart = Time.time; this[animation].enabled = true; return true; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
		public void Stop() { m_strPlaying = null; }
		public void Stop(string name) { if (m_strPlaying == name) m_strPlaying = null; }
		public void Rewind() { m_fStart = Time.time; }
		public void Rewind(string name) { if (m_strPlaying == name) m_fStart = Time.time; }
		public void Sample() { }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public void AddClip(AnimationClip clip, string newName) { AnimationState s = this[newName]; s.m_pClip = clip; }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = m_states.FirstOrDefault(x => x.name == name); return s == null ? null : s.clip; }
		public int GetClipCount() { return m_states.Count; }
		public IEnumerator GetEnumerator() { return m_states.ToList().GetEnumerator(); }
	}
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		public void SetTrigger(string name) { m_params[name] = true; }
		public void ResetTrigger(string name) { m_params.Remove(name); }
		public void SetBool(string name, bool v) { m_params[name] = v; }
		public bool GetBool(string name) { object v; return m_params.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float v) { m_params[name] = v; }
		public float GetFloat(string name) { object v; return m_params.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int v) { m_params[name] = v; }
		public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
	}
	public class ParticleSystem : Component
	{
		bool m_bPlaying; float m_fStart;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int particleCount { get { return 0; } }
		public int maxParticles { get; set; } = 1000;
		public float time { get { return m_bPlaying ? Time.time - m_fStart : 0f; } set { } }
		public bool isPlaying { get { return m_bPlaying && (loop || Time.time - m_fStart < duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get { return false; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_bPlaying = true; m_fStart = Time.time; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_bPlaying = false; }
		public void Pause() { }
		public void Pause(bool withChildren) { }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	// ---------------- immediate-mode GUI and debug drawing: no screen here ----------------
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
	public static class GL
	{
		public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void MultMatrix(Matrix4x4 m) { }
	}
	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; }
		public static int GetQualityLevel() { return 0; }
		public static void SetQualityLevel(int index) { }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
		public static string[] names { get { return new[] { "Default" }; } }
	}
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = Color.gray;
		public static bool fog { get; set; }
	}
	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public Font font { get; set; }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { }
	}
	public class GUIContent { public string text; public Texture image; public string tooltip; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
	public class GUISkin : ScriptableObject { public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(); public Font font; }
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}
	public static class GUILayout
	{
		public static void Label(string text, params object[] options) { }
		public static bool Button(string text, params object[] options) { return false; }
		public static void BeginHorizontal(params object[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params object[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static string TextField(string text, params object[] options) { return text; }
		public static object Width(float w) { return w; }
		public static object Height(float h) { return h; }
	}
	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public int button { get; set; }
		public bool shift { get; set; }
		public bool control { get; set; }
		public bool alt { get; set; }
		public void Use() { }
	}
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }
}
