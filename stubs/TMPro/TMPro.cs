// Stand-in for TextMesh Pro (TMPro): text components as plain holders of text and colours.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public Color faceColor = Color.white;
        public Color outlineColor = Color.black;
    }

    public class TMP_InputField : Selectable
    {
        public string text = "";
    }
}
