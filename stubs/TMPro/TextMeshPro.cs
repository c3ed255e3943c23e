// Stand-in for TextMesh Pro (TMPro): TextMeshPro, the text component drawn in the 3D scene.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
