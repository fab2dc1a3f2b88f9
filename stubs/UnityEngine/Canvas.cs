// Stand-in for Unity's UnityEngine.Canvas, CanvasGroup and the text enums of the engine.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform._parent; (object)t != null; t = t._parent)
                {
                    if (t._gameObject.GetComponent<Canvas>() != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // A screen-space root canvas uses screen pixels as world units, centred on the screen.
        private void OnEnable()
        {
            if (isRootCanvas && renderMode != RenderMode.WorldSpace)
            {
                float s = scaleFactor == 0f ? 1f : scaleFactor;
                transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                transform.rotation = Quaternion.identity;
                transform.localScale = new Vector3(s, s, s);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
