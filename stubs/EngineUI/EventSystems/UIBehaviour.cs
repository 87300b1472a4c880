// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components, whose
// messages are protected virtual so subclasses override them.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// True while the component is enabled and its GameObject is active in the hierarchy.
        /// </summary>
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}
