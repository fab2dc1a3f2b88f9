// Stand-in for Unity's UnityEngine.Camera: perspective projection maths over the whole screen, no rendering.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;

        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get
            {
                foreach (Object o in SceneGraph.FindObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Half the view's width and height at distance 1.
        private Vector2 HalfExtents()
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * ((float)Screen.width / Screen.height), h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents();
            return new Vector3(v.x / v.z / half.x * 0.5f + 0.5f, v.y / v.z / half.y * 0.5f + 0.5f, v.z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents();
            float x = (position.x - 0.5f) * 2f * half.x;
            float y = (position.y - 0.5f) * 2f * half.y;
            return transform.position + transform.rotation * new Vector3(x * position.z, y * position.z, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, NearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
