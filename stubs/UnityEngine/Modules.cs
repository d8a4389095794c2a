// Unity stand-in: scene management, events and UI, as far as the scripts use them.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        public static Action<Scene, Scene> activeSceneChanged;
        internal static Scene active;
        internal static int pending = -1;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;
        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        // A copy starts with no listeners of its own
        internal override Component Clone(GameObject owner)
        {
            Button copy = (Button)base.Clone(owner);
            copy.onClick = new Events.UnityEvent();
            return copy;
        }
    }
}
