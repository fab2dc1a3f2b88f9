// Stand-in for Unity's UnityEngine.UI.Selectable: the interactable state, with CanvasGroups above it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler
    {
        public bool interactable = true;

        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return interactable;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }
}
