// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic and VertexHelper: the base of the
// drawable UI components. Nothing is drawn; a Graphic keeps its colour and its RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        /// <summary>
        /// The tint, white unless set.
        /// </summary>
        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// Marks the material for a rebuild; there is no canvas to rebuild it.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
        }

        /// <summary>
        /// Marks the mesh for a rebuild; there is no canvas to rebuild it.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }

        /// <summary>
        /// Fills the mesh the Graphic draws; called by a canvas rebuild, which the stand-in never does.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// The vertices of a Graphic's mesh; there is no mesh here, so it holds none.
    /// </summary>
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }
}
