// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement) and AsyncOperation: a load takes effect at the end of the frame; an unknown scene is an error at the call.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Engine.RequestLoad(sceneName);
			return new AsyncOperation();
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation
	{
	}
}
