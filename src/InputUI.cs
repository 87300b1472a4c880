/*
 * Turns Unity pointer, drag and scroll events into tap, pan and zoom callbacks through a
 * one-gesture-at-a-time state machine held in _mode. A press starts a tap, which also reports
 * progress every frame from Update. The first drag cancels the tap and starts a pan, and a second
 * concurrent drag cancels the pan and starts a pinch zoom. Ending drags steps back from zoom to
 * pan to none. Dragging pointers are tracked by pointer id, and each transition checks their count
 * against the mode. Mouse scroll reports zoom directly, outside the state machine.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputUI : ScreenUI, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IScrollHandler
{
    private enum Mode
    {
        None,
        IsTapping,
        IsPanning,
        IsZooming
    };

    public System.Action<TapInputData> OnTapInput;
    public System.Action<PanInputData> OnPanInput;
    public System.Action<ZoomInputData> OnZoomInput;
    /// <summary>
    /// Reads from the custom input module, so the scene's current input module must be a
    /// CustomStandaloneInputModule. Otherwise the as-cast in Awake leaves the module field null.
    /// </summary>
    public PointerEventData LatestPointerEventData
    {
        get { return _customStandaloneInputModule.GetPointerData(); }
    }
    public Vector3 LatestScreenPointPosition
    {
        get { return LatestPointerEventData.position; }
    }
    public Vector3 LatestViewportPosition
    {
        get
        {
            return Camera.main.ScreenToViewportPoint(LatestScreenPointPosition);
        }
    }

    /// <summary>
    /// Holds the newest event for each pointer that is dragging. Entries are added or replaced on
    /// begin and during drag, and removed on end drag.
    /// </summary>
    private Dictionary<int, PointerEventData> _dragEventDataDict;
    private Mode _mode;
    private CustomStandaloneInputModule _customStandaloneInputModule;

    private void Awake()
    {
        _customStandaloneInputModule = EventSystem.current.currentInputModule as CustomStandaloneInputModule;
        
        _dragEventDataDict = new Dictionary<int, PointerEventData>();
        _mode = Mode.None;
    }

    private void Update()
    {
        // While a press is held without dragging, an InProgress tap is sent each frame using the
        // module's latest pointer data.
        if (_mode == Mode.IsTapping)
        {
            var pointerEventData = LatestPointerEventData;
            if (pointerEventData != null)
            {
                HandleTapOnAllPlatforms(pointerEventData, InputData.InputMode.InProgress);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press is ignored while any gesture is running, so a finger landing during a pan or
        // zoom does not start a tap.
        if (_mode == Mode.None)
        {
            _mode = Mode.IsTapping;
            HandleTapOnAllPlatforms(eventData, InputData.InputMode.Start);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_mode == Mode.IsTapping)
        {
            HandleTapOnAllPlatforms(eventData, InputData.InputMode.End);

            _mode = Mode.None;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        AddOrUpdateDragEventData(eventData);

        var touchesData = new List<PointerEventData>(_dragEventDataDict.Values);
        // The tap is cancelled before the pan starts, so listeners never get a tap End for a press
        // that became a drag.
        if (_mode == Mode.IsTapping && touchesData.Count == 1)
        {
            HandleTapOnAllPlatforms(touchesData[0], InputData.InputMode.Cancel);
            HandlePanOnAllPlatforms(touchesData[0], InputData.InputMode.Start);

            _mode = Mode.IsPanning;
        }
        else if (_mode == Mode.IsPanning && touchesData.Count == 2)
        {
            // A second dragging finger cancels the pan and starts a zoom from the two stored
            // pointers; zooming is reached only from panning.
            HandlePanOnAllPlatforms(touchesData[0], InputData.InputMode.Cancel);
            HandleZoomOnDevices(touchesData[0], touchesData[1], InputData.InputMode.Start);

            _mode = Mode.IsZooming;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        AddOrUpdateDragEventData(eventData);

        var touchesData = new List<PointerEventData>(_dragEventDataDict.Values);
        if (_mode == Mode.IsPanning && touchesData.Count == 1)
        {
            HandlePanOnAllPlatforms(touchesData[0], InputData.InputMode.InProgress);
        }
        else if (_mode == Mode.IsZooming && touchesData.Count == 2)
        {
            HandleZoomOnDevices(touchesData[0], touchesData[1], InputData.InputMode.InProgress);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        RemoveDragEventData(eventData);
        
        var touchesData = new List<PointerEventData>(_dragEventDataDict.Values);
        // The ending event itself is reported as the pan's End, because it has already been
        // removed from the dictionary.
        if (_mode == Mode.IsPanning && touchesData.Count == 0)
        {
            HandlePanOnAllPlatforms(eventData, InputData.InputMode.End);
            
            _mode = Mode.None;
        }
        else if (_mode == Mode.IsZooming && touchesData.Count == 1)
        {
            // Lifting one of two zooming fingers ends the zoom and at once starts a new pan with
            // the remaining finger, so the gesture continues.
            HandleZoomOnDevices(touchesData[0], eventData, InputData.InputMode.End);
            
            _mode = Mode.IsPanning;
            HandlePanOnAllPlatforms(touchesData[0], InputData.InputMode.Start);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        HandleZoomOnStandaloneAndEditor(eventData);
    }

    public void OnApplicationPause(bool pause)
    {
        // Only resuming is handled. Any gesture running when the app paused gets an End, and the
        // mode returns to None, so the next press starts fresh.
        if (pause == true)
        {
            return;
        }

        switch (_mode)
        {
            case Mode.IsTapping:
            {
                HandleTapOnAllPlatforms(LatestPointerEventData, InputData.InputMode.End);
                break;
            }
            case Mode.IsPanning:
            {
                _dragEventDataDict.Clear();
                HandlePanOnAllPlatforms(LatestPointerEventData, InputData.InputMode.End);

                break;
            }
            case Mode.IsZooming:
            {
                _dragEventDataDict.Clear();
                // The zoom's pointers are looked up by ids 0 and 1. If either is missing, no zoom
                // End is sent, but the mode is still cleared below.
                var pointerEventData1 = _customStandaloneInputModule.GetPointerDataById(0);
                var pointerEventData2 = _customStandaloneInputModule.GetPointerDataById(1);
                if (pointerEventData1 != null && pointerEventData2 != null)
                {
                    HandleZoomOnDevices(pointerEventData1, pointerEventData2, InputData.InputMode.End);
                }

                break;
            }
        }

        _mode = Mode.None;
    }
    
    /// <summary>
    /// Clears the mode and drag tracking without reporting Cancel or End to any listener.
    /// </summary>
    public void ResetState()
    {
        _mode = Mode.None;
        _dragEventDataDict.Clear();
    }

    private void HandleTapOnAllPlatforms(PointerEventData eventData, InputData.InputMode mode)
    {
        ReportTapEvent(mode, eventData);
    }

    private void HandlePanOnAllPlatforms(PointerEventData eventData, InputData.InputMode mode)
    {
        ReportPanEvent(mode, eventData);
    }

    private void HandleZoomOnStandaloneAndEditor(PointerEventData eventData)
    {
        ReportZoomEvent(InputData.InputMode.InProgress, eventData.scrollDelta.y);
    }

    private void HandleZoomOnDevices(PointerEventData eventData1, PointerEventData eventData2, InputData.InputMode mode)
    {
        // Subtracting each pointer's last delta gives where it was a frame earlier, so zoomDelta
        // is this frame's change in finger spacing. For example, fingers at (100,0) and (300,0)
        // with deltas (-10,0) and (10,0) were at (110,0) and (290,0). That is 180 apart, now 200,
        // which gives +20. Pinching inward gives a negative value.
        Vector2 positionBeforeDrag1 = eventData1.position - eventData1.delta;
        Vector2 positionBeforeDrag2 = eventData2.position - eventData2.delta;

        float distanceBetweenBeforePosition = (positionBeforeDrag1 - positionBeforeDrag2).magnitude;
        float distanceBetweenCurrentPosition = (eventData1.position - eventData2.position).magnitude;
        float zoomDelta = distanceBetweenCurrentPosition - distanceBetweenBeforePosition;

        ReportZoomEvent(mode, zoomDelta);
    }

    private void ReportTapEvent(InputData.InputMode mode, PointerEventData pointerEventData)
    {
        if (OnTapInput != null)
        {
            var tapData = new TapInputData(mode, pointerEventData);
            OnTapInput(tapData);
        }
    }

    private void ReportPanEvent(InputData.InputMode mode, PointerEventData pointerEventData)
    {
        if (OnPanInput != null)
        {
            var panData = new PanInputData(mode, pointerEventData);
            OnPanInput(panData);
        }
    }

    private void ReportZoomEvent(InputData.InputMode mode, float zoomDelta)
    {
        if (OnZoomInput != null)
        {
            var zoomData = new ZoomInputData(mode, zoomDelta);
            OnZoomInput(zoomData);
        }
    }

    private void AddOrUpdateDragEventData(PointerEventData eventData)
    {
        if (_dragEventDataDict.ContainsKey(eventData.pointerId) == true)
        {
            _dragEventDataDict[eventData.pointerId] = eventData;
        }
        else
        {
            _dragEventDataDict.Add(eventData.pointerId, eventData);
        }
    }

    private void RemoveDragEventData(PointerEventData eventData)
    {
        if (_dragEventDataDict.ContainsKey(eventData.pointerId) == true)
        {
            _dragEventDataDict.Remove(eventData.pointerId);
        }
    }
}
