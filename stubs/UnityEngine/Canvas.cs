// Stand-in for Unity's UnityEngine.Canvas and the text enums of the engine.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }

    public enum FontStyle
    {
        Normal = 0
    }

    public enum HorizontalWrapMode
    {
        Overflow = 1
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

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
            if (isRootCanvas)
            {
                transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                transform.rotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }
        }
    }
}
