// Part of the stand-in for the Unity engine: SceneManager, loading the scene setups the host registered (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		/// <summary>Like Unity, the scene loads at the end of the frame: Single first destroys the scene's objects but those kept with DontDestroyOnLoad.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Engine.QueueSceneLoad(sceneName, mode);
		}
	}
}
