// Stand-in for the Unity engine's built-in components and assets: audio, colliders, textures, fonts, meshes, renderers
// and cameras. Nothing is drawn or heard; each keeps the state scripts set and read (an AudioSource "plays" its clip for
// the clip's length on the game clock, a Camera maps world points to the screen with its real projection).
using System;
using System.Linq;

namespace UnityEngine
{
	// ---------------- audio ----------------
	/// <summary>A sound. A placeholder clip (art not in the project) lasts PlaceholderLength seconds.</summary>
	public class AudioClip : Object
	{
		public static float PlaceholderLength = 1f;
		internal float m_fLength = -1f;
		public float length { get { return m_fLength >= 0 ? m_fLength : PlaceholderLength; } }
	}

	/// <summary>Plays nothing aloud: isPlaying is true while the clip would be heard (its length on the unscaled clock, or until Stop when looping).</summary>
	public class AudioSource : Behaviour
	{
		float m_fStart;
		bool m_bPlaying;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		float Length { get { return clip == null ? 0f : clip.length; } }
		public bool isPlaying
		{
			get
			{
				if (!m_bPlaying || clip == null) return false;
				if (loop) return true;
				return Time.unscaledTime - m_fStart < Length;
			}
		}
		public void Play() { m_bPlaying = true; m_fStart = Time.unscaledTime; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_bPlaying = false; }
	}

	// ---------------- physics ----------------
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	// ---------------- rendering ----------------
	public class Texture : Object
	{
		internal int m_iWidth = 2, m_iHeight = 2;
		public virtual int width { get { return m_iWidth; } }
		public virtual int height { get { return m_iHeight; } }
	}

	/// <summary>A size and no pixels; LoadImage reads the size from a PNG or JPEG header.</summary>
	public class Texture2D : Texture
	{
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { Resize(width, height); }
		public bool Resize(int width, int height) { m_iWidth = Math.Max(1, width); m_iHeight = Math.Max(1, height); return true; }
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
	}

	public class Font : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
	}
	public class Renderer : Component { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	/// <summary>
	/// A camera with its real projection: orthographic (as NGUI's UI cameras) or perspective; pixel size from Screen.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Host.AllSceneObjectsOfType(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToLocal(position);
			if (orthographic) return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Max(1e-6f, l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}
}
