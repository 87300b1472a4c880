// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the scene's event system. It routes no
// input by itself; tests and the host call the handlers directly.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        [SerializeField]
        private int m_DragThreshold = 10;

        /// <summary>
        /// The event system enabled (or set) last; null when it is disabled or destroyed.
        /// </summary>
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        /// <summary>
        /// The input module on this GameObject.
        /// </summary>
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        /// <summary>
        /// Pixels a pointer must move before a drag starts.
        /// </summary>
        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        private void OnEnable()
        {
            s_Current = this;
        }

        private void OnDisable()
        {
            if (s_Current == this)
            {
                s_Current = null;
            }
        }
    }
}
