// Stand-in for UnityEngine.SceneManagement (Unity 5.3+): the same scene loads as Application.LoadLevel, through the
// host's scene table (Host.SceneLoader).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_strName;
		public string name { get { return m_strName; } }
		public string path { get { return "Assets/Scenes/" + m_strName + ".unity"; } }
		public int buildIndex { get { return Application.Levels.IndexOf(m_strName); } }
		public bool isLoaded { get { return m_strName != null && SceneManager.s_listLoaded.Contains(m_strName); } }
		public bool IsValid() { return m_strName != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		/// <summary>The scene's roots (every root in the loaded world: scenes are not told apart here).</summary>
		public GameObject[] GetRootGameObjects() { return Host.Roots.ToArray(); }
		public override string ToString() { return m_strName ?? ""; }
	}

	public static class SceneManager
	{
		internal static readonly List<string> s_listLoaded = new List<string>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCount { get { return s_listLoaded.Count; } }
		public static int sceneCountInBuildSettings { get { return Application.Levels.Count; } }
		public static Scene GetActiveScene() { return new Scene { m_strName = Application.loadedLevelName }; }
		public static Scene GetSceneAt(int index) { return new Scene { m_strName = s_listLoaded[index] }; }
		public static Scene GetSceneByName(string name) { return new Scene { m_strName = s_listLoaded.Contains(name) ? name : null }; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(Application.Levels[sceneBuildIndex], LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(Application.Levels[sceneBuildIndex], mode); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Additive) Application.LoadLevelAdditive(sceneName); else Application.LoadLevel(sceneName);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { LoadScene(sceneName, mode); return new AsyncOperation(); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Application.Levels[sceneBuildIndex]); }
		public static bool SetActiveScene(Scene scene) { return scene.isLoaded; }

		internal static void NotifyLoaded(string name, bool additive)
		{
			if (!additive) s_listLoaded.Clear();
			if (!s_listLoaded.Contains(name)) s_listLoaded.Add(name);
			if (sceneLoaded != null) sceneLoaded(new Scene { m_strName = name }, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}
		internal static void Reset() { s_listLoaded.Clear(); }
	}
}
