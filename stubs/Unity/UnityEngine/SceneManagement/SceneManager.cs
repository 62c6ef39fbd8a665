// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene: scene loads through the Player's scene table.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { buildIndex = Player.activeIndex, name = Player.activeName };
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			AsyncOperation op = LoadSceneAsync(sceneBuildIndex);
			if (op != null)
				op.loaded = 0.9f;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(Player.IndexOf(sceneName));
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			if (!Player.scenes.ContainsKey(sceneBuildIndex))
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation { scene = sceneBuildIndex };
			Player.loads.Add(op);
			return op;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(Player.IndexOf(sceneName));
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			AsyncOperation op = LoadSceneAsync(sceneBuildIndex);
			if (op != null)
				op.additive = mode == LoadSceneMode.Additive;
			return op;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return LoadSceneAsync(Player.IndexOf(sceneName), mode);
		}
	}
}
