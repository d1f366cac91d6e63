// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are the root components registered with EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // 在帧末切换：销毁当前场景的对象（DontDestroyOnLoad 的除外），建出新场景登记的根对象
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.RequestScene(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.m_staActiveScene);
        }
    }

    public struct Scene
    {
        private readonly string m_name;

        internal Scene(string name)
        {
            m_name = name;
        }

        public string name
        {
            get { return m_name; }
        }
    }
}
