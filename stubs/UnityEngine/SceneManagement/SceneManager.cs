// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): single-mode async loads of empty scenes.
// At the load, the old scene's root objects go (DontDestroyOnLoad ones stay), then activeSceneChanged and
// sceneLoaded fire (tests build level objects in sceneLoaded).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return new Scene(SceneRegistry.activeSceneData);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return SceneRegistry.RequestLoad(sceneName);
        }

        internal static void RaiseLoaded(Scene old, Scene current)
        {
            try
            {
                activeSceneChanged?.Invoke(old, current);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            try
            {
                sceneLoaded?.Invoke(current, LoadSceneMode.Single);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
