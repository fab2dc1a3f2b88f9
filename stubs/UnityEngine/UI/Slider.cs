// Stand-in for Unity's UnityEngine.UI.Slider and Scrollbar: a clamped value with its change event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public RectTransform handleRect;

        public float maxValue = 1f;

        [SerializeField]
        private float _value;

        [NonSerialized]
        private UnityEvent<float> _onValueChanged;

        public SliderEvent onValueChanged => (SliderEvent)(_onValueChanged ?? (_onValueChanged = new SliderEvent()));

        public float value
        {
            get
            {
                return _value;
            }
            set
            {
                float newValue = Mathf.Clamp(value, 0f, maxValue);
                if (_value == newValue)
                {
                    return;
                }
                _value = newValue;
                MoveHandle();
                onValueChanged.Invoke(newValue);
            }
        }

        public float normalizedValue => Mathf.Approximately(0f, maxValue) ? 0f : Mathf.InverseLerp(0f, maxValue, value);

        // The handle sits across its parent's rect at the normalised value, as Unity's anchors put it.
        private void MoveHandle()
        {
            if (handleRect == null)
            {
                return;
            }
            RectTransform area = handleRect.parent as RectTransform;
            if (area == null)
            {
                return;
            }
            Rect r = area.rect;
            Vector3 p = handleRect.localPosition;
            handleRect.localPosition = new Vector3(r.xMin + r.width * normalizedValue, p.y, p.z);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float _value;

        [NonSerialized]
        private UnityEvent<float> _onValueChanged;

        public ScrollEvent onValueChanged => (ScrollEvent)(_onValueChanged ?? (_onValueChanged = new ScrollEvent()));

        public float value
        {
            get
            {
                return _value;
            }
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (_value == newValue)
                {
                    return;
                }
                _value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
