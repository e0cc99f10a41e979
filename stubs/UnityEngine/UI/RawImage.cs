// Stand-in for Unity UI's RawImage: holds the texture set on it (nothing is drawn).
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
