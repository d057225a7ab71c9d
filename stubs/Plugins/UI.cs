// Stand-in for Unity's UI (uGUI) widgets and UnityEvents: plain components holding their values, no drawing or layout.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        /// <summary>Calls the listeners in the order they were added; ones added meanwhile wait for the next Invoke.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>There is no separate rect transform here: the widget's own Transform plays its part.</summary>
        public Transform rectTransform => transform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>No pixel layout here: the image only notes the sprite it was sized to.</summary>
        internal Sprite nativeSizeOf;

        public void SetNativeSize() => nativeSizeOf = sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>A click is onClick.Invoke(), as a press on the real button would do.</summary>
    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float max = 1f, current;

        public float maxValue { get => max; set { max = value; this.value = current; } }
        /// <summary>Kept within [0, maxValue].</summary>
        public float value { get => current; set => current = Mathf.Clamp(value, 0f, max); }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
