// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: the UI text widget; the host prints its text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
