// Stand-in for Unity's SceneManager: a load destroys the scene's objects and runs the builder the host registered.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_name;
        internal Scene(string _name) { m_name = _name; }
        public string name { get { return m_name; } }
        public bool IsValid() { return m_name != null; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(UnityStandIn.Engine.ActiveScene); }

        public static void LoadScene(string _sceneName) { UnityStandIn.Engine.RequestLoad(_sceneName); }

        public static AsyncOperation LoadSceneAsync(string _sceneName) { return UnityStandIn.Engine.RequestLoad(_sceneName); }
    }
}
