// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: Press() is the tap the player gives it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool _isOn;

        [NonSerialized]
        private UnityEvent<bool> _onValueChanged;

        public ToggleEvent onValueChanged => (ToggleEvent)(_onValueChanged ?? (_onValueChanged = new ToggleEvent()));

        public ToggleGroup group { get; set; }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value); }
        }

        private void Set(bool value)
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (group != null && group.IsActive() && IsActive() && (_isOn || !group.AnyTogglesOn(this)))
            {
                _isOn = true;
                group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(_isOn);
        }

        public void Press()
        {
            if (IsActive())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    // Unity registers toggles with their group; here the group finds the toggles that name it.
    public class ToggleGroup : UIBehaviour
    {
        private IEnumerable<Toggle> Members()
        {
            Transform root = transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            foreach (Toggle toggle in root.GetComponentsInChildren<Toggle>(true))
            {
                if (toggle.group == this)
                {
                    yield return toggle;
                }
            }
        }

        internal bool AnyTogglesOn(Toggle except)
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle != except && toggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle != on && toggle.IsActive())
                {
                    toggle.isOn = false;
                }
            }
        }
    }
}
