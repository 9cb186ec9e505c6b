// A plain stand-in for the Unity engine: the UI components and the scene manager that the game's
// scripts call.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return Frames.objects.FindAll(g => g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is loaded at the end of the frame: the old scene's objects go, and the host's
        /// builder of that name makes the new ones.
        /// </summary>
        public static void LoadSceneAsync(string sceneName)
        {
            Frames.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Frames.sceneName };
        }
    }
}
