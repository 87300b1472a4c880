/*
 * Extends Unity's standalone input module to scale the EventSystem's drag threshold with screen
 * density and to expose its stored pointer data.
 */
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public class CustomStandaloneInputModule : StandaloneInputModule {

    private EventSystem _eventSystem;

    public int BaseDragThreshold = 6;
    public int BasePPI = 210;

    protected override void Awake() {
        base.Awake();
        _eventSystem = this.CheckComponentExists<EventSystem>();
    }

    protected override void Start() {
        base.Start();

        // Integer math that multiplies before dividing: 6 at 420 dpi gives 6 * 420 / 210 = 12, and
        // a dpi of 0 gives 0.
        var modifiedDragThreshold = BaseDragThreshold * (int)Screen.dpi / BasePPI;
        _eventSystem.pixelDragThreshold = modifiedDragThreshold;
    }

    public PointerEventData GetPointerData() {
        // Returns the first entry the dictionary enumerates, whatever its pointer id; only with no
        // entries does it fall back to the left mouse button.
        foreach (KeyValuePair<int, PointerEventData> entry in m_PointerData) {
            return entry.Value;
        }

        return GetLastPointerEventData(PointerInputModule.kMouseLeftId);
    }

    /// <summary>
    /// Returns null instead of throwing for an unknown id.
    /// </summary>
    public PointerEventData GetPointerDataById(int pointerId) {
        if (m_PointerData.ContainsKey(pointerId)) {
            return m_PointerData[pointerId];
        }

        return null;
    }
}
