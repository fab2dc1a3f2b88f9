// Stand-in for Unity's UnityEngine physics queries: rays against the active colliders' world boxes.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public override string ToString() => string.Format("Origin: {0}, Dir: {1}", origin, direction);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName) => Array.IndexOf(_names, layerName);
    }

    public class Collider : Component
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                Vector3 e = size * 0.5f;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float tMin = 0f, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * tMin, distance = tMin, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public static class Physics
    {
        // The nearest hit among the active colliders, skipping the "Ignore Raycast" layer as Unity's default mask does.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Object o in SceneGraph.FindObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                RaycastHit hit;
                if (c.gameObject.layer != 2 && c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
