// Stand-in for the Unity engine: scenes by name or build index. Loading one destroys every object
// not kept by DontDestroyOnLoad; Engine.BuildScene lets the host create what the scene holds.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;
        private readonly int index;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            index = buildIndex;
        }

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return index; }
        }

        public bool isLoaded
        {
            get { return true; }
        }

        public bool IsValid()
        {
            return sceneName != null;
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scenes of the build, in build-settings order, as the scripts imply it: the boot scene
        /// first, the menu at index 2 (shop_TimeCountdown), the tutorial map one below it, which
        /// all_SceneController.GoOneSceneBack leaves for the start screen.
        /// </summary>
        public static readonly List<string> BuildScenes = new List<string>
        {
            "StartScene", "Tutorial_Map", "MenuScene", "GameScene", "GameScenePCVer", "Tutorial_GameScene", "Tutorial_GameScene2"
        };

        private static Scene active = new Scene("StartScene", 0);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings
        {
            get { return BuildScenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static int BuildIndexOf(string name)
        {
            return BuildScenes.IndexOf(name);
        }

        internal static void SetActive(int index)
        {
            active = new Scene(BuildScenes[index], index);
        }

        internal static void RaiseLoaded()
        {
            if (sceneLoaded != null)
            {
                sceneLoaded(active, LoadSceneMode.Single);
            }
        }

        private static string NameOf(int index)
        {
            if (index < 0 || index >= BuildScenes.Count)
            {
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it is not in the build settings");
            }
            return BuildScenes[index];
        }

        private static string Checked(string name)
        {
            if (!BuildScenes.Contains(name))
            {
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            return name;
        }

        /// <summary>The load happens at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(Checked(sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(NameOf(sceneBuildIndex));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadScene(Checked(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.LoadScene(NameOf(sceneBuildIndex));
        }
    }
}
