// Stand-in for Unity's UnityEngine.UI.Button: Press() is the tap the player gives it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Typed as UnityEvent so that Instantiate leaves runtime listeners behind, as Unity does.
        [NonSerialized]
        private UnityEvent _onClick;

        public ButtonClickedEvent onClick => (ButtonClickedEvent)(_onClick ?? (_onClick = new ButtonClickedEvent()));

        public void Press()
        {
            if (IsActive())
            {
                onClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }
}
