// Stands in for Unity's scene loading: scenes are not written, a loaded scene is empty, as shared/ENGINE.md sets out. It is not the engine.
namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string sceneName;
        internal SceneManagement.LoadSceneMode mode;
        internal int frame;

        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal const string firstScene = "Start";
        internal static string activeScene = firstScene;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        // Progress reaches 0.9 on the next frame once the loads before it have activated; the scene activates at the end of a frame once allowed
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any name loads here; Unity gives null for a scene not in the build.
            AsyncOperation operation = new AsyncOperation { sceneName = sceneName, mode = mode, frame = Engine.frameCount };
            Engine.loads.Add(operation);
            return operation;
        }
    }
}
