/*
 * Carries one input event's phase and payload from the input code to its consumers. Each subclass
 * adds what its gesture needs: a zoom amount, or the pointer event behind a tap or pan. Position
 * and delta are read through the pointer event on each access, not copied when the object is
 * built.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class InputData
{
    public enum InputMode
    {
        Start,
        InProgress,
        End,
        Cancel,
    }

    public InputMode Mode;

    public InputData(InputMode mode)
    {
        Mode = mode;
    }
}

public class ZoomInputData : InputData
{
    /// <summary>
    /// Sign and scale are set by whoever builds the event; nothing here clamps the value.
    /// </summary>
    public float ZoomDelta;

    public ZoomInputData(InputMode mode, float zoomDelta) : base(mode)
    {
        ZoomDelta = zoomDelta;
    }

}

public class TapInputData : InputData
{
    public PointerEventData PointerEventData;

    public Vector2 InputScreenPosition
    {
        get
        {
            return PointerEventData.position;
        }
    }

    public Vector2 InputScreenDelta
    {
        get
        {
            return PointerEventData.delta;
        }
    }

    public TapInputData(InputMode mode, PointerEventData pointerEventData) : base(mode)
    {
        PointerEventData = pointerEventData;
    }
}

public class PanInputData : InputData
{
    public PointerEventData PointerEventData;

    public Vector2 InputScreenPosition
    {
        get
        {
            return PointerEventData.position;
        }
    }

    public Vector2 InputScreenDelta
    {
        get
        {
            return PointerEventData.delta;
        }
    }

    public PanInputData(InputMode mode, PointerEventData pointerEventData) : base(mode)
    {
        PointerEventData = pointerEventData;
    }
}
