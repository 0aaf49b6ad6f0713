// Stand-in for TextMesh Pro (TMPro): text components that keep their text, alignment, size and colour.
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center, Right }

    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public TextAlignmentOptions alignment { get; set; }

        public float fontSize { get; set; } = 36;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
