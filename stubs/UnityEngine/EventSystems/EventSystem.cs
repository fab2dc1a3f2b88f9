// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: made on first use; whether the pointer is over a
// UI object is found by casting it against the UI (PointerInput).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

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

        public bool IsPointerOverGameObject() => PointerInput.Raycast(Input.mousePosition) != null;
    }
}
