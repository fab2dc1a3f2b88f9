// Stand-in for Unity's UnityEngine.UI.Graphic / MaskableGraphic (no drawing: colour and hit flag kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
