// Stand-in for Unity's UnityEngine.UI.ScrollRect: with no layout to measure, the normalized scroll
// positions are the values last set (0 = left/bottom, 1 = right/top).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_HorizontalNormalizedPosition;
        private float m_VerticalNormalizedPosition;

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }
    }
}
