// Stand-in for TextMeshPro's TextMeshProUGUI: holds its text (no fonts, layout or drawing).
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";

        internal override string Show() => "text \"" + text + "\"";
    }
}
