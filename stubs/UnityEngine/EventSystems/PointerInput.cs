// Stand-in for Unity's StandaloneInputModule and GraphicRaycaster: once a frame the player's pointer is cast
// against the UI (topmost first) and the handler interfaces get down, up, click and drag events as Unity sends them.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    internal static class PointerInput
    {
        private const float DragThreshold = 10f;

        private static bool _hooked;
        private static PointerEventData _pointer;
        private static int _castFrame = -1;
        private static Vector2 _castPosition;
        private static GameObject _castHit;

        internal static void Hook()
        {
            if (!_hooked)
            {
                _hooked = true;
                Player.Updated += Process;
            }
        }

        // The topmost UI object under the point that takes rays: a graphic with raycastTarget, or a selectable.
        internal static GameObject Raycast(Vector2 position)
        {
            if (_castFrame == Time.frameCount && _castPosition == position)
            {
                return _castHit;
            }
            GameObject hit = null;
            foreach (GameObject go in Player.ObjectsTopmostFirst())
            {
                RectTransform rect = go.transform as RectTransform;
                if (rect != null && TakesRays(go) && rect.rect.Contains(rect.InverseTransformPoint(position)))
                {
                    hit = go;
                    break;
                }
            }
            _castFrame = Time.frameCount;
            _castPosition = position;
            _castHit = hit;
            return hit;
        }

        private static bool TakesRays(GameObject go)
        {
            bool target = false;
            foreach (Graphic graphic in go.GetComponents<Graphic>())
            {
                target |= graphic.enabled && graphic.raycastTarget;
            }
            foreach (Selectable selectable in go.GetComponents<Selectable>())
            {
                target |= selectable.enabled;
            }
            return target;
        }

        private static void Process(float deltaTime)
        {
            Vector2 position = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                Press(position);
            }
            else if (_pointer != null && Input.GetMouseButton(0))
            {
                Move(position);
            }
            else if (_pointer != null)
            {
                Move(position);
                Release(position);
            }
        }

        private static void Press(Vector2 position)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = position;
            data.pressPosition = position;
            data.eligibleForClick = true;
            GameObject hit = Raycast(position);
            GameObject press = ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(data));
            data.pointerPress = press ?? GetEventHandler<IPointerClickHandler>(hit);
            data.pointerDrag = GetEventHandler<IDragHandler>(hit);
            _pointer = data;
        }

        private static void Move(Vector2 position)
        {
            PointerEventData data = _pointer;
            data.delta = position - data.position;
            data.position = position;
            if (data.pointerDrag != null && !data.dragging && (position - data.pressPosition).magnitude >= DragThreshold)
            {
                Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
            }
            if (data.dragging && data.delta != Vector2.zero)
            {
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
        }

        private static void Release(Vector2 position)
        {
            PointerEventData data = _pointer;
            _pointer = null;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(Raycast(position));
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            }
            if (data.pointerDrag != null && data.dragging)
            {
                Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            }
            data.dragging = false;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> handlers = new List<T>();
            if (go == null)
            {
                return handlers;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour behaviour = c as Behaviour;
                if (c is T && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(c as T);
                }
            }
            return handlers;
        }

        private static GameObject GetEventHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject handler = GetEventHandler<T>(go);
            Execute(handler, call);
            return handler;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            foreach (T handler in Handlers<T>(go))
            {
                SceneGraph.Safe(() => call(handler));
            }
        }
    }
}
