// Stand-in for Unity's scene manager.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        public static Action<Scene, Scene> activeSceneChanged;

        private static Scene activeScene;

        /// <summary>
        /// Loads at once and raises both events synchronously, unlike Unity, which finishes the
        /// load in a later frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Scene previous = activeScene;
            activeScene = new Scene { name = sceneName };
            activeSceneChanged?.Invoke(previous, activeScene);
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}
