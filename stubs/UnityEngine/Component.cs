// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;
        internal bool _enableNotified;

        public Component() => _gameObject = SceneGraph.Constructing;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;

        public override string name
        {
            get { return (object)_gameObject != null ? _gameObject.name : base.name; }
            set
            {
                if ((object)_gameObject != null)
                {
                    _gameObject.name = value;
                }
            }
        }

        public string tag => _gameObject.tag;

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                SceneGraph.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && (object)_gameObject != null && _gameObject._inScene && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Coroutines.CallByName(this, methodName, value);
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.MethodName == methodName);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() => Invokes.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
    }
}
