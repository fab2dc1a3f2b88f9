// Stand-in for Unity's UnityEngine.UI.ScrollRect: the content's place against the view's rect gives the
// normalised positions; a drag moves the content (with Unity's rubber band past the edges) and it springs back.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;

        public bool horizontal = true;

        public bool vertical = true;

        [NonSerialized]
        private UnityEvent<Vector2> _onValueChanged;

        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector2 _contentStart;
        private bool _hasPrevious;
        private Vector2 _previous;

        public ScrollRectEvent onValueChanged => (ScrollRectEvent)(_onValueChanged ?? (_onValueChanged = new ScrollRectEvent()));

        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private static float Axis(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        private Rect ViewRect()
        {
            RectTransform view = transform as RectTransform;
            return view != null ? view.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // The content's rect in this object's space, grown around its pivot to the view's size if smaller.
        private void ContentBounds(out Vector2 min, out Vector2 max)
        {
            Rect r = content.rect;
            Vector3 a = transform.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
            Vector3 b = transform.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
            min = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
            max = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));

            Rect view = ViewRect();
            Vector2 pivot = content.pivot;
            float excessX = view.width - (max.x - min.x);
            if (excessX > 0f)
            {
                min.x -= excessX * pivot.x;
                max.x += excessX * (1f - pivot.x);
            }
            float excessY = view.height - (max.y - min.y);
            if (excessY > 0f)
            {
                min.y -= excessY * pivot.y;
                max.y += excessY * (1f - pivot.y);
            }
        }

        private float GetNormalizedPosition(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            Vector2 min, max;
            ContentBounds(out min, out max);
            Rect view = ViewRect();
            float contentSize = Axis(max, axis) - Axis(min, axis);
            float viewSize = axis == 0 ? view.width : view.height;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            if (contentSize <= viewSize)
            {
                return viewMin > Axis(min, axis) ? 1f : 0f;
            }
            return (viewMin - Axis(min, axis)) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            Vector2 min, max;
            ContentBounds(out min, out max);
            Rect view = ViewRect();
            float hidden = (Axis(max, axis) - Axis(min, axis)) - (axis == 0 ? view.width : view.height);
            float newMin = (axis == 0 ? view.xMin : view.yMin) - value * hidden;
            float delta = newMin - Axis(min, axis);
            if (Mathf.Abs(delta) > 0.01f)
            {
                MoveContent(axis == 0 ? new Vector2(delta, 0f) : new Vector2(0f, delta));
            }
        }

        private void MoveContent(Vector2 delta)
        {
            Vector3 p = content.localPosition;
            content.localPosition = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
        }

        // How far the content, moved by delta, is out of the view (what must be added to bring it back).
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            Vector2 min, max;
            ContentBounds(out min, out max);
            Rect view = ViewRect();
            if (horizontal)
            {
                float cMin = min.x + delta.x;
                float cMax = max.x + delta.x;
                if (cMin > view.xMin)
                {
                    offset.x = view.xMin - cMin;
                }
                else if (cMax < view.xMax)
                {
                    offset.x = view.xMax - cMax;
                }
            }
            if (vertical)
            {
                float cMin = min.y + delta.y;
                float cMax = max.y + delta.y;
                if (cMax < view.yMax)
                {
                    offset.y = view.yMax - cMax;
                }
                else if (cMin > view.yMin)
                {
                    offset.y = view.yMin - cMin;
                }
            }
            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            if (viewSize <= 0f)
            {
                return 0f;
            }
            return (1f - (1f / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1f))) * viewSize * Mathf.Sign(overStretching);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null || !IsActive())
            {
                return;
            }
            _dragging = true;
            _pointerStart = eventData.position;
            Vector3 p = content.localPosition;
            _contentStart = new Vector2(p.x, p.y);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || content == null)
            {
                return;
            }
            Vector3 current = content.localPosition;
            Vector2 position = _contentStart + (eventData.position - _pointerStart);
            if (!horizontal)
            {
                position.x = current.x;
            }
            if (!vertical)
            {
                position.y = current.y;
            }
            Vector2 offset = CalculateOffset(new Vector2(position.x - current.x, position.y - current.y));
            position += offset;
            Rect view = ViewRect();
            if (offset.x != 0f)
            {
                position.x -= RubberDelta(offset.x, view.width);
            }
            if (offset.y != 0f)
            {
                position.y -= RubberDelta(offset.y, view.height);
            }
            content.localPosition = new Vector3(position.x, position.y, current.z);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => _dragging = false;

        private void OnEnable() => Player.Updated += CanvasUpdate;

        private void OnDisable()
        {
            Player.Updated -= CanvasUpdate;
            _dragging = false;
        }

        // Once a frame after LateUpdate: the content springs back into the view, and a move is reported.
        private void CanvasUpdate(float deltaTime)
        {
            if (this == null)
            {
                Player.Updated -= CanvasUpdate;
                return;
            }
            if (content == null)
            {
                return;
            }
            if (!_dragging)
            {
                Vector2 offset = CalculateOffset(Vector2.zero);
                if (offset != Vector2.zero)
                {
                    if (offset.magnitude > 0.5f)
                    {
                        offset *= Mathf.Clamp01(deltaTime / 0.1f);
                    }
                    MoveContent(offset);
                }
            }

            Vector2 now = normalizedPosition;
            if (_hasPrevious && now != _previous)
            {
                onValueChanged.Invoke(now);
            }
            _hasPrevious = true;
            _previous = now;
        }
    }
}
