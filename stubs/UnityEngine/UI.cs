// Stand-in for the engine's user interface widgets (UnityEngine.UI and TextMesh Pro are not
// rebuilt): each widget holds its values and a button invokes its listeners; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A colour with byte channels.
    /// </summary>
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// A list of listeners that Invoke calls in order.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (Action listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A drawn element with a colour.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A text label.
    /// </summary>
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// A picture.
    /// </summary>
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    /// <summary>
    /// The tints of a selectable in its states.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f) }; }
        }
    }

    /// <summary>
    /// A widget that can be switched to non-interactable.
    /// </summary>
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// A button; Click invokes onClick while it is interactable, as a tap would.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void Click()
        {
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// A slider holding a value between 0 and 1.
    /// </summary>
    public class Slider : Selectable
    {
        private float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    /// <summary>
    /// A text field.
    /// </summary>
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// A scrolling area.
    /// </summary>
    public class ScrollRect : Behaviour
    {
    }

    /// <summary>
    /// Margins of a layout, in pixels.
    /// </summary>
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }

    /// <summary>
    /// Lays children out in a row.
    /// </summary>
    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
    }

    /// <summary>
    /// Lays children out in a grid.
    /// </summary>
    public class GridLayoutGroup : Behaviour
    {
    }
}

namespace TMPro
{
    /// <summary>
    /// A TextMesh Pro label (stand-in: holds its text).
    /// </summary>
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
