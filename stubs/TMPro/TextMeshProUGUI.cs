// Stand-in for TextMesh Pro (TMPro): TextMeshProUGUI, the text component for a Canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
