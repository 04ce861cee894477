// Stand-in for UnityEngine.SceneManagement (Unity 5.3+): scripts only name the namespace; scenes load through
// Application.LoadLevel and the host's scene table (Host.SceneLoader).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
