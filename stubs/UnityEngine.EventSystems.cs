// Stand-in for UnityEngine.EventSystems: drag handler interfaces, EventTrigger and PointerEventData; the host raises the drags (Unity is not on this machine).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>A pointer event; position and the drag's delta in screen pixels.</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
