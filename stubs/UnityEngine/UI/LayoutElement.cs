// Stand-in for Unity's UnityEngine.UI.LayoutElement (the game only adds it).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
    }
}
