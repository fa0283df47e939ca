// Stand-in for the engine's scene loading: the host builds a scene's objects from sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;

        /// <summary>Raised after a load; the host creates the scene's objects here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.pendingScene = sceneName; }

        /// <summary>Destroys the scene's objects, makes the named scene active and lets the host build it.</summary>
        internal static void Load(string sceneName)
        {
            Engine.pendingScene = null;
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.transform.parent == null && !go.persistent) { Object.DestroyImmediate(go); }
            }
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset() { active = new Scene { name = "" }; sceneLoaded = null; }
    }
}
