// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: the data handed to the pointer
// handlers. All members are settable, so a test builds the event it sends.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
            pointerId = -1;
        }

        /// <summary>
        /// The pointer's id: the touch's finger id, or -1 for the left mouse button.
        /// </summary>
        public int pointerId { get; set; }

        /// <summary>
        /// Screen position in pixels.
        /// </summary>
        public Vector2 position { get; set; }

        /// <summary>
        /// Movement since the last update, in pixels.
        /// </summary>
        public Vector2 delta { get; set; }

        public Vector2 scrollDelta { get; set; }

        /// <summary>
        /// The object being dragged.
        /// </summary>
        public GameObject pointerDrag { get; set; }
    }
}
