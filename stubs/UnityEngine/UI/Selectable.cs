// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the controls that take the pointer.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }
}
