// Unity stand-in: the UI and event types that the scripts use; they draw nothing.
using System;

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
        internal override Component Clone()
        {
            Button copy = (Button)base.Clone();
            copy.onClick = new Events.UnityEvent();
            return copy;
        }
    }
}
