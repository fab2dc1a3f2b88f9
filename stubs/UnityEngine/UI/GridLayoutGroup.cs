// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: puts its active children in cells, rows from the
// upper left, once a frame after LateUpdate (where Unity rebuilds layouts before drawing).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1
        }

        public Vector2 cellSize = new Vector2(100f, 100f);

        public Vector2 spacing = Vector2.zero;

        public Constraint constraint = Constraint.Flexible;

        public int constraintCount = 2;

        private void OnEnable() => Player.Updated += CanvasUpdate;

        private void OnDisable() => Player.Updated -= CanvasUpdate;

        private void CanvasUpdate(float deltaTime)
        {
            if (this == null)
            {
                Player.Updated -= CanvasUpdate;
                return;
            }
            SetLayout();
        }

        private void SetLayout()
        {
            RectTransform rectTransform = transform as RectTransform;
            if (rectTransform == null)
            {
                return;
            }
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    children.Add(child);
                }
            }
            if (children.Count == 0)
            {
                return;
            }

            Rect area = rectTransform.rect;
            int columns;
            if (constraint == Constraint.FixedColumnCount)
            {
                columns = Mathf.Max(1, constraintCount);
            }
            else if (cellSize.x + spacing.x <= 0f)
            {
                columns = children.Count;
            }
            else
            {
                columns = Mathf.Max(1, Mathf.FloorToInt((area.width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            }

            for (int i = 0; i < children.Count; i++)
            {
                int column = i % columns;
                int row = i / columns;
                Vector2 pivot = new Vector2(0.5f, 0.5f);
                RectTransform cell = children[i] as RectTransform;
                if (cell != null)
                {
                    cell.sizeDelta = cellSize;
                    pivot = cell.pivot;
                }
                float x = area.xMin + column * (cellSize.x + spacing.x) + cellSize.x * pivot.x;
                float y = area.yMax - row * (cellSize.y + spacing.y) - cellSize.y * (1f - pivot.y);
                children[i].localPosition = new Vector3(x, y, children[i].localPosition.z);
            }
        }
    }
}
