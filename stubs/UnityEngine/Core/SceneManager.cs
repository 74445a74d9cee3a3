// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built from <app>/Scenes/<name>.json.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Single is the only mode here, while Unity also has Additive.
        /// </summary>
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => GameObject.All.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray();
    }

    public static class SceneManager
    {
        static Scene active;
        static string pendingName;
        static LoadSceneMode pendingMode;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Before the first scene load this returns the default Scene with a null name, while Unity
        /// always has a loaded active scene.
        /// </summary>
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pendingName = sceneName;
            pendingMode = mode;
        }

        internal static void ProcessPending()
        {
            if (pendingName != null)
            {
                var name = pendingName;
                pendingName = null;
                LoadNow(name, pendingMode);
            }
        }

        internal static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Scenes", sceneName + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no " + file);
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in GameObject.All.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                {
                    Object.DestroyImmediate(root);
                }
            }
            active = new Scene { name = sceneName };
            DataLoader.LoadScene(File.ReadAllText(file));
            try
            {
                sceneLoaded?.Invoke(active, mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void ResetStandIn()
        {
            active = default;
            pendingName = null;
            sceneLoaded = null;
        }
    }
}
