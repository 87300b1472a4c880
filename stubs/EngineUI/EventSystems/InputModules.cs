// Stand-in for Unity's UnityEngine.EventSystems input modules: BaseInputModule, PointerInputModule
// (which keeps the pointer data by id) and StandaloneInputModule. They read no device input.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        /// <summary>
        /// The data of pointer id, or null when that pointer has not been seen.
        /// </summary>
        protected PointerEventData GetLastPointerEventData(int id)
        {
            m_PointerData.TryGetValue(id, out PointerEventData data);
            return data;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }
}
