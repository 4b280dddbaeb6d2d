// Stand-in for TextMesh Pro's text component (TMPro): PauseCanvas_Script imports the namespace,
// and nothing uses the component's members, so it holds none.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
    }
}
