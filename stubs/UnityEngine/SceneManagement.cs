// Stand-in for UnityEngine.SceneManagement: the active scene and LoadScene by name or build
// index, which StandIn.Engine carries out at the end of the frame through the host's builder.
using StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene, buildIndex = Engine.ActiveSceneIndex }; }
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(Engine.BuildList[sceneBuildIndex]); }
	}
}
