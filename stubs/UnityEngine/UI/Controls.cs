// Stand-in for the Unity UI module: the controls (Selectable, Button, Toggle, InputField, Slider)
// and ScrollRect. There is no input system: a control holds its state and fires its events when
// that state is set from code, as Unity does; a Button's onClick is invoked by whoever clicks it.
// A control's own events are made by its field initializers, as the serializer does not fill an
// engine component.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        private ColorBlock colorBlock = new ColorBlock { disabledColor = new Color32(200, 200, 200, 128) };

        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }

        public ColorBlock colors
        {
            get { return colorBlock; }
            set { colorBlock = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change fires onValueChanged with the new state.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string content = "";
        private OnChangeEvent changed = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        /// <summary>A change fires onValueChanged with the new text; null is held as "".</summary>
        public string text
        {
            get { return content; }
            set
            {
                string newText = value ?? "";
                if (content == newText)
                {
                    return;
                }
                content = newText;
                changed.Invoke(content);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float min;
        private float max = 1f;
        private float current;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                this.value = current;
            }
        }

        /// <summary>Kept between minValue and maxValue; a change fires onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, min, max);
                if (current == clamped)
                {
                    return;
                }
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }

    /// <summary>Holds its content and scroll position; nothing scrolls by itself.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
    }
}
