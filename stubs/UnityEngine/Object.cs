// Stand-in for Unity's UnityEngine.Object: identity, Unity's null semantics, Instantiate and Destroy.
namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = string.Empty;
        internal bool _destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID() => _id;

        internal static bool IsAlive(Object o) => (object)o != null && !o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aDead = !IsAlive(a);
            bool bDead = !IsAlive(b);
            if (aDead || bDead)
            {
                return aDead && bDead;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => IsAlive(o);

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() => _id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Copy made by Instantiate for objects that are not GameObjects or Components.
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            SceneGraph.QueueDestroy(obj, Time.time + t);
        }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent);

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }
    }
}
