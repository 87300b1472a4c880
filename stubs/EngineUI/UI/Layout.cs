// Stand-in for Unity's UnityEngine.UI layout components: Mask, ContentSizeFitter and
// HorizontalLayoutGroup. There is no layout pass; they keep what they are given.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private float m_Spacing;

        /// <summary>
        /// The gap between children.
        /// </summary>
        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
