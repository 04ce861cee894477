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
		public override string ToString() { return m_strName ?? ""; }
	}

	public static class SceneManager
	{
		internal static readonly List<string> s_listLoaded = new List<string>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void NotifyLoaded(string name, bool additive)
		{
			if (!additive) s_listLoaded.Clear();
			if (!s_listLoaded.Contains(name)) s_listLoaded.Add(name);
			if (sceneLoaded != null) sceneLoaded(new Scene { m_strName = name }, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}
		internal static void Reset() { s_listLoaded.Clear(); }
	}
}
