// Stands in for the Unity engine: SceneManager, Scene and AsyncOperation. Scenes are the layouts the host
// registered (Host.RegisterScene); a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public bool IsValid() => name != null;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => Host.activeScene;
		public static void LoadScene(string sceneName) { if (Host.CanLoad(sceneName)) Host.pendingScene = sceneName; }
		public static void LoadScene(int sceneBuildIndex) => LoadScene(Host.SceneName(sceneBuildIndex));
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Host.CanLoad(sceneName)) return null;
			var op = new AsyncOperation { scene = sceneName, allowFrame = Host.frame };
			Host.loads.Add(op);
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(Host.SceneName(sceneBuildIndex));
	}
}

namespace UnityEngine
{
	// progress reaches 0.9 after a frame; the scene is loaded the frame after activation is allowed.
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal int allowFrame;
		bool allow = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation
		{
			get => allow;
			set { if (value && !allow) allowFrame = Host.frame; allow = value; }
		}
	}
}
