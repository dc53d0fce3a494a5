// Stand-in for Unity's UnityEngine.UI (Text, Image, Button): only the members that src/ calls,
// written for this project; nothing is drawn, and a host clicks a button with onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        float fill = 1;

        // Clamped to 0..1, as Unity's is.
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0, 1); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A copy starts with no listeners.
        internal override Component Clone()
        {
            var copy = (Button)base.Clone();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke()
            {
                foreach (var listener in listeners.ToArray())
                    listener();
            }
        }
    }
}
