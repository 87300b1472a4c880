/*
 * Drives the 2D orthographic camera: a one-finger drag pans, a two-finger pinch zooms, and a
 * released drag glides to a stop, with the view kept inside two marker points. LateUpdate reads
 * touches only while the HUD screen is shown and the mode is Navigation. FocusOnBuilding switches
 * the mode to Manual, which blocks input until its glide to a building ends. InitCamera sets the
 * zoom limits from the environment image size and the screen aspect. Pan and zoom raise
 * OnCameraPan and OnCameraZoom for listeners.
 */
using FSG.Log;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : FSGSingleton<CameraManager> {

    #region Fields

    [Header("Camera")]

    public Camera CameraInstance;
    public SpriteRenderer EnvironmentImage;

    [Header("Camera Bounds")]
    public Transform TopLeftMarker;

    public Transform BottomRightMarker;

    /// <summary>
    /// The environment image height is divided by this to give the widest zoom, so a larger value
    /// makes the maximum view smaller.
    /// </summary>
    public float InitZoomLevel = 4f;

    public Action OnCameraPan;

    public Action OnCameraZoom;

    /// <summary>
    /// Cached in Start from the marker transforms, so moving a marker afterwards does not change
    /// the bounds.
    /// </summary>
    private Vector2 _topLeftMarkerPosition;

    private Vector2 _bottomRightMarkerPosition;

    private const float ZOOM_SPEED = 0.01f;
    private const float CAMERA_Z_POS = -10f;
    private const float FOCUS_ON_BUILDING_SPEED = .5f;
    private const float FOCUS_ON_BUILDING_ZOOM_VALUE = 3.9f;

    private CoroutineHandle _smoothStopPanCameraCoroutine;
    private CoroutineHandle _focusOnBuildingCoroutine;

    /// <summary>
    /// A ring buffer of the most recent pan steps, written at _arrayIndex and wrapped after 15
    /// entries. The release glide averages it.
    /// </summary>
    private Vector3[] _lastDirectionsForSmoothStopPanning = new Vector3[MAX_ARRAY_CAPACITY];
    private int _arrayIndex;
    private const int MAX_ARRAY_CAPACITY = 15;

    private const float MIN_PAN_DISTANCE = 6f;
    private const float MAX_PAN_DISTANCE = 11f;

    private float _maxOrthoSize;
    #endregion

    #region Private variables
    private CameraMode _cameraMode;

    /// <summary>
    /// The closest zoom allowed is half the widest, so pinching can at most double the apparent
    /// size.
    /// </summary>
    private float _minOrthoSize { get { return _maxOrthoSize / 2f; } }

    public bool IsDraggingCamera { get; private set; }

    public Vector3 TouchStartPosition { get; private set; }
    #endregion

    #region Unity Methods 
    // Use this for initialization
    void Start() {
        _topLeftMarkerPosition = TopLeftMarker.position;
        _bottomRightMarkerPosition = BottomRightMarker.position;
        _cameraMode = CameraMode.Navigation;
        InitCamera();
    }

    void LateUpdate() {
        if (FSGSingleton<UIManager>.Instance.CurrentScreen != UIManager.Screen.HUD || _cameraMode == CameraMode.Manual) {
            return;
        }
        // Only exactly one or exactly two touches are handled; three or more fingers do nothing.
        if (Input.touchCount > 0) {
            if (Input.touchCount == 1) {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Began) {
                    CacheStartPosition();
                } else if (touch.phase == TouchPhase.Ended) {
                    // Every phase other than Began and Ended pans, including Stationary and
                    // Canceled. Lifting the finger starts the glide from the buffered steps.
                    _smoothStopPanCameraCoroutine = Timing.RunCoroutine(SmoothStopPanCamera());
                } else {
                    PanCamera();
                }
            } else if (Input.touchCount == 2) {
                Touch zero = Input.GetTouch(0);
                Touch one = Input.GetTouch(1);
                Vector2 zeroPrevPos = zero.position - zero.deltaPosition;
                Vector2 onePrevPos = one.position - one.deltaPosition;

                float prevTouchesDelta = (zeroPrevPos - onePrevPos).magnitude;
                float touchesDelta = (zero.position - one.position).magnitude;

                // Spreading the fingers gives a positive delta, which ZoomCamera subtracts from
                // the orthographic size to zoom in. For example, fingers moving from 200 to 250 px
                // apart shrink the size by 0.5.
                float deltaDistance = touchesDelta - prevTouchesDelta;
                ZoomCamera(deltaDistance * ZOOM_SPEED);
                // A lifted finger hands the pan to the one left on the screen, from where it is now.
                if (zero.phase == TouchPhase.Ended || one.phase == TouchPhase.Ended) {
                    TouchStartPosition = CameraInstance.ScreenToWorldPoint(zero.phase == TouchPhase.Ended ? one.position : zero.position);
                }
            }
        }
    }

    /// <summary>
    /// Draws the cached positions, which are set only once Start has run.
    /// </summary>
    void OnDrawGizmosSelected() {
        Gizmos.DrawSphere(_topLeftMarkerPosition, .25f);
        Gizmos.DrawSphere(_bottomRightMarkerPosition, .25f);
    }

    void OnDestroy() {
        Timing.KillCoroutines(_smoothStopPanCameraCoroutine);
        Timing.KillCoroutines(_focusOnBuildingCoroutine);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// A request made while a focus is already running (Manual mode) is ignored, and its onComplete
    /// is never called.
    /// </summary>
    public void FocusOnBuilding(Building building, Action onComplete = null) {
        if (building == Building.None) {
            onComplete?.Invoke();
            return;
        }
        if (_cameraMode == CameraMode.Navigation) {
            _cameraMode = CameraMode.Manual;
            _focusOnBuildingCoroutine = Timing.RunCoroutine(FocusOnBuilding_Coroutine(building, onComplete));
        }
    }

    public void OnUpdateBuildingsAmbientVolume(Transform building) {
        // Passes the distance from this component's transform to the building, together with the 6
        // to 11 pan range and the current, minimum and maximum zoom. AudioManager decides how
        // these become a volume.
        FSGSingleton<AudioManager>.Instance.SetBuildingAmbientVolume(Vector3.Distance(transform.position, building.position),
                                                                    MIN_PAN_DISTANCE, MAX_PAN_DISTANCE,
                                                                    CameraInstance.orthographicSize,
                                                                    _minOrthoSize, _maxOrthoSize);
    }
    #endregion

    #region Private Methods
    private void InitCamera() {
        // Example with a 20 by 10 image (aspect 2) and InitZoomLevel 4. A 16:9 screen (1.78,
        // narrower) gets a maximum size of 10 / 4 = 2.5. A 2.5 aspect screen gets a factor of 0.8
        // and a maximum of 2.0, so wider screens get a proportionally smaller size.
        float windowAspectRatio = Screen.width / (Screen.height * 1f);
        float unitAspectRatio = EnvironmentImage.bounds.size.x / EnvironmentImage.bounds.size.y;
        if (windowAspectRatio < unitAspectRatio) {
            _maxOrthoSize = EnvironmentImage.bounds.size.y / InitZoomLevel;
        } else {
            float factor = unitAspectRatio / windowAspectRatio;
            _maxOrthoSize = (EnvironmentImage.bounds.size.y / InitZoomLevel) * factor;
        }
    }

    private void PanCamera() {
        // Moving the camera by the offset from the touched world point keeps that point under the
        // finger. The squared distance decides when a drag starts.
        float sqrMagnitude = (CameraInstance.ScreenToWorldPoint(Input.mousePosition) - TouchStartPosition).sqrMagnitude;

        Vector3 direction = TouchStartPosition - CameraInstance.ScreenToWorldPoint(Input.mousePosition);
        direction.z = 0f;
        // Every frame's step is buffered, even below the drag threshold, so small movements before
        // a drag still count toward the release glide.
        _lastDirectionsForSmoothStopPanning[_arrayIndex] = direction;
        _arrayIndex++;
        if (_arrayIndex >= MAX_ARRAY_CAPACITY) {
            _arrayIndex = 0;
        }
        // A drag starts only once the finger has moved about 0.03 world units (a squared distance
        // of 0.001). After that, every frame pans.
        if (!IsDraggingCamera && sqrMagnitude < 0.001f) {
            return;
        }

        IsDraggingCamera = true;
        CameraInstance.transform.position += direction;

        AdjustPanPositionWithinBounds();
        OnCameraPan?.Invoke();
    }

    private IEnumerator<float> SmoothStopPanCamera() {
        IsDraggingCamera = false;
        Vector3 averageDirection = Vector3.zero;
        for (int i = 0; i < _lastDirectionsForSmoothStopPanning.Length; i++) {
            Vector3 direction = _lastDirectionsForSmoothStopPanning[i];
            averageDirection += direction;
        }
        // All 15 slots are averaged, including zero slots when fewer steps were recorded, so a
        // short drag glides less far. The buffer is then emptied for the next drag.
        averageDirection /= _lastDirectionsForSmoothStopPanning.Length;
        _lastDirectionsForSmoothStopPanning = new Vector3[MAX_ARRAY_CAPACITY];
        float remainingSmoothingTime = .35f;
        while (remainingSmoothingTime > 0) {
            remainingSmoothingTime -= Time.deltaTime;
            // The step shrinks linearly with the time left, from 0.35 times the average at the
            // start down to zero after 0.35 s.
            Vector3 delta = averageDirection * remainingSmoothingTime;
            delta.z = 0f;
            // A NaN step skips movement for this frame instead of writing NaN into the camera
            // position.
            if (float.IsNaN(delta.sqrMagnitude)) {
                yield return 0f;
            } else {
                CameraInstance.transform.position += delta;

                AdjustPanPositionWithinBounds();
                yield return Timing.WaitForOneFrame;
            }
        }
    }

    private void CacheStartPosition() {
        TouchStartPosition = CameraInstance.ScreenToWorldPoint(Input.mousePosition);
        // A new touch stops any running glide so it does not compete with the new drag.
        Timing.KillCoroutines(_smoothStopPanCameraCoroutine);
    }

    private void ZoomCamera(float delta) {
        // The size is clamped between half of _maxOrthoSize and all of it. The bounds are
        // reapplied because a wider view can push the edges past the markers.
        CameraInstance.orthographicSize = Mathf.Clamp(CameraInstance.orthographicSize - delta, _minOrthoSize, _maxOrthoSize);

        AdjustPanPositionWithinBounds();
        OnCameraZoom?.Invoke();
    }

    /// <summary>
    /// Keeps the view's edges inside the markers: the half height is the orthographic size, and the
    /// half width is that times the aspect. The top-left marker supplies the minimum x and maximum
    /// y. If the view is wider or taller than the bounds, the left or bottom clamp wins. Z is reset
    /// to -10 on every call.
    /// </summary>
    private void AdjustPanPositionWithinBounds() {
        Vector3 newPos = CameraInstance.transform.position;
        newPos.z = CAMERA_Z_POS;

        float orthSize = CameraInstance.orthographicSize;
        float horzSize = orthSize * CameraInstance.aspect;

        if (newPos.x < _topLeftMarkerPosition.x + horzSize) {
            newPos = new Vector3(_topLeftMarkerPosition.x + horzSize, newPos.y, newPos.z);
        } else if (newPos.x > _bottomRightMarkerPosition.x - horzSize) {
            newPos = new Vector3(_bottomRightMarkerPosition.x - horzSize, newPos.y, newPos.z);
        }
        if (newPos.y < _bottomRightMarkerPosition.y + orthSize) {
            newPos = new Vector3(newPos.x, _bottomRightMarkerPosition.y + orthSize, newPos.z);
        } else if (newPos.y > _topLeftMarkerPosition.y - orthSize) {
            newPos = new Vector3(newPos.x, _topLeftMarkerPosition.y - orthSize, newPos.z);
        }
        CameraInstance.transform.position = newPos;
    }
    #endregion
    #region Coroutines

    private IEnumerator<float> FocusOnBuilding_Coroutine(Building building, Action onComplete) {
        float timeElapsed = 0f;
        BaseItem buildingToFocus = FSGSingleton<GridManager>.Instance.GetBuilding(building);
        Vector3 focusPosition = new Vector3(buildingToFocus.CameraFocusTarget.position.x,
                                            buildingToFocus.CameraFocusTarget.position.y,
                                            CAMERA_Z_POS);

        // IsDraggingCamera reads true for the whole focus glide.
        IsDraggingCamera = true;

        while (timeElapsed < 1f) {
            timeElapsed += Time.deltaTime;
            // Each frame lerps from the current value with t = elapsed * 0.5, and t only reaches
            // about 0.5 by the end of the one-second loop. The result is an easing approach toward
            // the target. Position is not clamped to the bounds here.
            CameraInstance.orthographicSize = Mathf.Lerp(CameraInstance.orthographicSize, FOCUS_ON_BUILDING_ZOOM_VALUE, timeElapsed * FOCUS_ON_BUILDING_SPEED);
            CameraInstance.transform.position = Vector3.Lerp(CameraInstance.transform.position, focusPosition, timeElapsed * FOCUS_ON_BUILDING_SPEED);

            OnCameraZoom?.Invoke();
            yield return Timing.WaitForOneFrame;
        }

        // Returning to Navigation lets LateUpdate read touches again. The drag anchor is then
        // reset to the camera's new position.
        _cameraMode = CameraMode.Navigation;
        Timing.KillCoroutines(_focusOnBuildingCoroutine);
        TouchStartPosition = CameraInstance.transform.position;
        IsDraggingCamera = false;

        onComplete?.Invoke();
    }
    #endregion

    #region Enums/Classes

    public enum CameraMode {
        Navigation,
        Manual
    }

    #endregion
}
