// Stand-in for Unity's uGUI components (UnityEngine.UI): they hold values only (no layout, drawing or pointer events).
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        internal override string Show() => "color " + color;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }

        internal override string Show() => texture == null ? "no texture" : "texture " + texture.Describe();
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        internal override string Show() => interactable ? "interactable" : "not interactable";
    }

    public class Slider : Selectable
    {
        float current;

        // Unity's default range, 0 to 1.
        public float value
        {
            get => current;
            set => current = Mathf.Clamp01(value);
        }

        internal override string Show() => "value " + value.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
