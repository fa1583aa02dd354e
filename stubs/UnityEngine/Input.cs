// A stand-in for the Unity engine's API: time, input and scene loading, fed by Host each frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// time and deltaTime follow timeScale; unscaledDeltaTime is the frame's real length.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool held, wasHeld;
        internal static Vector2 mouse;
        internal static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return touches.Length; } }

        public static bool GetMouseButton(int button) { return held; }
        public static bool GetMouseButtonDown(int button) { return held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return !held && wasHeld; }
        public static Touch GetTouch(int index) { return touches[index]; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame every object not kept by DontDestroyOnLoad goes, then the
        /// named scene is built and woken.
        /// </summary>
        public static void LoadScene(string name)
        {
            Host.sceneToLoad = name;
        }
    }
}
