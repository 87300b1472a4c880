using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the Frames per second required for profile testing on mobile midrange platforms.
///
/// Understanding FPS and ms
/// The difference between frame rate (fps) and frame time (ms) is subtle – they both refer to how many frames (of still images) are displayed every second:
///
/// Frame Rate (fps) is the standard measurement of how many frames are displayed in a second.
/// Frame Time (ms) is often used to describe how fast a game engine work, but it’s simply (1000/frame rate) – it’s 1000 milliseconds divided by the fps.
/// Frame time is a useful measurement because it represents exactly how much time it took to complete all of the work required for one frame, including rendering and game logic – and that’s it. It doesn’t describe how often the frames are being displayed on the screen...monitors display at a fixed refresh rate, say, 75 times per second (75 hz).
///
/// There are a lot of reasons why mobile games may run at a lower frames-per-second, but in the simplest terms, it's simply that more work needs to be done in less time to make 30FPS possible on a mobile device.
///
/// For example, an iPhone 5S runs at 60 FPS, so the engine and game must do all its work in 16.6ms.
///
/// But in 30 FPS… the game engine and game logic has twice as much time per frame to do useful work:
///
/// 30 FPS mode = 33.3ms.
/// 60 FPS mode = 16.6ms
/// </summary>
public class HUDFPS : MonoBehaviour
{
    private float _fps;
    private float _accum; // FPS accumulated over the interval
    private int _frames; // Frames drawn over the interval
    private float _timeleft; // Left time for current interval
    private GUIContent _content;

    // http://answers.unity3d.com/questions/13454/whats-the-most-efficient-way-to-make-a-fixed-frame.html
    private int _currentFrameCount;
    private float _currentFpsAverage;
    private List<float> _fpsBufferList;
    private const int _fpsBufferCount = 200;
    private const float UPDATE_INTERVAL = 0.5f; // interval (in seconds) to measure fps

    // Use this for initialization
    void Start()
    {
        _timeleft = UPDATE_INTERVAL;
        // Start still runs, but Update and OnGUI only run once something enables this component.
        enabled = false; // Disabled by default
        _content = new GUIContent();
        _fpsBufferList = new List<float>();
    }

    // Update is called once per frame
    void Update()
    {
        _timeleft -= Time.deltaTime;
        // Each frame adds its own instant rate, scaled by timeScale. For example, 0.02 s at
        // timeScale 1 adds 50. The reading is the mean of these rates, not frames divided by time.
        _accum += Time.timeScale/Time.deltaTime;
        ++_frames;

        // Interval ended - update GUI text and start new interval
        if (_timeleft <= 0.0)
        {
            // For example, 25 frames of 0.02 s each sum to 1250, and 1250 / 25 = 50 fps.
            _fps = _accum/_frames;
            _timeleft = UPDATE_INTERVAL;
            _accum = 0.0f;
            _frames = 0;

            // http://answers.unity3d.com/questions/13454/whats-the-most-efficient-way-to-make-a-fixed-frame.html
            _currentFrameCount++;
            // The slot index cycles from 0 to 199 and advances even when a reading is dropped.
            // Once 200 readings are stored, each new one overwrites this slot. The average then
            // covers the last 200 intervals, about 100 s at 0.5 s each.
            _currentFrameCount %= _fpsBufferCount;

            // http://answers.unity3d.com/questions/510624/docs-on-time-deltatime-are-wrong-or-operation-is-ne.html
            // Guard against 0 FPS in iOS.
            if (float.IsNaN(_fps))
            {
                // The counters are already reset, so a NaN reading is simply skipped.
                return;
            }
            if (_fpsBufferList.Count < _fpsBufferCount)
            {
                _fpsBufferList.Add(_fps);
            }
            else
            {
                _fpsBufferList[_currentFrameCount] = _fps;
            }
            float aggregate = 0.0f;
            for (int i = 0; i < _fpsBufferList.Count; i++)
            {
                aggregate += _fpsBufferList[i];
            }
            // Count is at least 1 here, because a reading was just stored.
            _currentFpsAverage = aggregate/_fpsBufferList.Count;
        }
    }

    void OnGUI()
    {
        // GUI is drawn for each events twice, once layout event and once drawing event

        float boxHeight = 40.0f;
        float boxWidth = 130.0f;
        float halfBoxHeight = boxHeight / 2;
        float halfBoxWidth = boxWidth / 2;
        float halfScreenWidth = Screen.width / 2f;

        // Create box for FPS information
        GUI.Box(new Rect(halfScreenWidth - halfBoxWidth, Screen.height - boxHeight, boxWidth, boxHeight), _content);
        // The box above is drawn before the tint is set. The first label is green at 30 fps and
        // above, yellow below 30, and red below 10.
        GUI.color = Color.green;
        if(_fps < 30)
            GUI.color = Color.yellow;
        if (_fps < 10)
            GUI.color = Color.red;

        // Write FPS
        GUI.Label(new Rect(halfScreenWidth - 37, Screen.height - boxHeight, boxWidth, 20),
            string.Format("{0:0.0} fps.", _fps));
        // The colour is reset so the average label and any later GUI drawing are not tinted.
        GUI.color = Color.white;
        // Write average fps
        GUI.Label(new Rect(halfScreenWidth - 45, Screen.height - halfBoxHeight, 120, 20),
            string.Format("{0:0.0} averaged fps.", _currentFpsAverage));
    }
}
