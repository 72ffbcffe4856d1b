// Stand-in for Unity's event system, which is not rebuilt here: the host (the example) makes the
// pointer events of taps and drags and hands them to these handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;

        public Vector3 worldPosition;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
