// Stands in for UnityEngine.EventSystems (UIBehaviour, EventSystem, the drag handler interfaces, PointerEventData):
// plain stand-in. EventSystem.current is the last enabled EventSystem; no pointer is over the UI unless a test sets
// pointerOverGameObject; nothing raises drag events by itself (a test may call the handlers).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class PointerEventData { }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>What IsPointerOverGameObject answers (nothing is drawn, so nothing is hit unless a test says so).</summary>
        public bool pointerOverGameObject;

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public bool IsPointerOverGameObject(int pointerId) { return pointerOverGameObject; }
    }
}
