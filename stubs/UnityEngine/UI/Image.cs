// Stand-in for Unity's UnityEngine.UI.Image and RawImage: keep the picture they show.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
