// Stand-in for UnityEngine.UI (Unity UI): plain holders of colour, sprite, text and values; Button.onClick and Toggle.onValueChanged are working UnityEvents the host invokes to click.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public List<OptionData> options = new List<OptionData>();
        public int value;
        public void AddOptions(List<string> options) { foreach (var o in options) this.options.Add(new OptionData(o)); }
    }

    /// <summary>Places nothing here; only its enabled flag matters.</summary>
    public class LayoutGroup : UIBehaviour { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
