// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: there is no UI raycaster here, so whether the
// pointer is over a UI object is what the player last reported through SetPointerOverGameObject.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private static bool _pointerOverGameObject;

        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return _current;
            }
        }

        public static void SetPointerOverGameObject(bool value)
        {
            _pointerOverGameObject = value;
        }

        public bool IsPointerOverGameObject()
        {
            return _pointerOverGameObject;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return _pointerOverGameObject;
        }
    }
}
