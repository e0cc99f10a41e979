// Stand-in for Unity UI's Graphic base and Text: plain holders of what is set on them (no rendering).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
