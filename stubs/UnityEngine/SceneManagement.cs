// Stand-in for the Unity engine: namespace UnityEngine.SceneManagement (imported by the game; scenes load through Application.LoadLevel).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Application.loadedLevel }; }
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }
}
