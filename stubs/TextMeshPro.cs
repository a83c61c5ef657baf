// Stand-in for the TextMeshPro package (TMPro): text components that only keep their text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic { public string text = ""; }
    public class TextMeshProUGUI : TMP_Text { }
}
