// Stand-in for Unity 4.6's uGUI (UnityEngine.UI) and event system interfaces (engine not
// available here): the components keep their values; the host prints them and clicks buttons.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color graphicColor = Color.white;
        public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }

        /// <summary>
        /// Sets the alpha at once and ignores duration and ignoreTimeScale; Unity instead fades the
        /// CanvasRenderer's alpha over time and leaves color unchanged.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            graphicColor.a = alpha;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
    }

    public class Text : Graphic
    {
        string textValue = "";
        public virtual string text { get { return textValue; } set { textValue = value; } }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public ColorBlock colors { get; set; }
        public Image image { get; set; }
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        // Host: the scene's wiring of the click, as Unity's persistent calls: a method sent to an object.
        [Serializable]
        public class Call
        {
            public GameObject target;
            public string method;
            public string argument;
        }

        public Call[] onClick = new Call[0];
    }

    public class Slider : Selectable
    {
        float sliderValue;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        /// <summary>
        /// Only clamps; Unity's Slider also rounds under wholeNumbers and raises onValueChanged.
        /// </summary>
        public virtual float value { get { return sliderValue; } set { sliderValue = Mathf.Clamp(value, minValue, maxValue); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
