// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene: working replacement; LoadScene is carried out at the
// end of the frame by EngineLoop (the old scene's objects are destroyed, the host's scene table builds the new one).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { sceneName = EngineLoop.activeSceneName }; }
    }
}
