// Stand-in for Unity's UnityEngine.UI (not Unity's code): Image, Text and Button. A button's
// calls are kept as target and method name, as a scene stores them, so Instantiate points
// them at the copy.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    public class Button : Selectable
    {
        public List<PersistentCall> onClick = new List<PersistentCall>();
        /// <summary>Calls for letting go of a held button (a pointer-up trigger in a scene).</summary>
        public List<PersistentCall> onRelease = new List<PersistentCall>();
    }
}
