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

        private ToggleGroup _group;

        [NonSerialized]
        private UnityEvent<bool> _onValueChanged;

        public ToggleEvent onValueChanged
        {
            get
            {
                return (ToggleEvent)(_onValueChanged ?? (_onValueChanged = new ToggleEvent()));
            }
        }

        public ToggleGroup group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;
            }
        }

        public bool isOn
        {
            get
            {
                return _isOn;
            }
            set
            {
                Set(value);
            }
        }

        private void Set(bool value)
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (_group != null && _group.IsActive() && IsActive())
            {
                if (_isOn || (!_group.AnyTogglesOn(this) && !_group.allowSwitchOff))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(_isOn);
        }

        public void Press()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }
    }

    // Unity registers toggles with their group; here the group finds the toggles that name it.
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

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
