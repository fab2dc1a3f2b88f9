// Stand-in for Unity's UnityEngine.RectTransform (anchors, pivot and size against the parent's rect).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { Vector2 p = anchoredPosition; _anchorMin = value; anchoredPosition = p; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { Vector2 p = anchoredPosition; _anchorMax = value; anchoredPosition = p; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { Vector2 p = anchoredPosition; _pivot = value; anchoredPosition = p; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector2(_localPosition.x - r.x, _localPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, _localPosition.z);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 Size()
        {
            Canvas canvas = (object)_gameObject != null ? _gameObject.GetComponent<Canvas>() : null;
            if (canvas != null && canvas.isRootCanvas)
            {
                return new Vector2(Screen.width, Screen.height);
            }
            Vector2 parentSize = ParentRect().size;
            return Vector2.Scale(parentSize, _anchorMax - _anchorMin) + _sizeDelta;
        }

        private Rect ParentRect() => _parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            Vector2 anchor = new Vector2(Mathf.LerpUnclamped(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.LerpUnclamped(_anchorMin.y, _anchorMax.y, _pivot.y));
            return pr.min + Vector2.Scale(anchor, pr.size);
        }

        internal void CopyRectFrom(RectTransform other)
        {
            _anchorMin = other._anchorMin;
            _anchorMax = other._anchorMax;
            _pivot = other._pivot;
            _sizeDelta = other._sizeDelta;
        }
    }
}
