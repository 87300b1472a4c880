/*
 * Drives a debug overlay that F12 or a held four-finger touch gesture toggles; ToggleUI flips a
 * visibility flag and applies it to the parent object. HandleDebugInput runs every frame from
 * Update and accumulates the gesture's hold time across frames. The timer resets whenever the
 * touch count is not four. The overlay's buttons either submit a log request to the debug manager,
 * which re-enables the button on either reply, or open the customer support screen.
 */
using System;
using System.Text;
using FSG.Log;
using FSG.Log.Requests;
using FSG.Log.Responses;
using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class DebugUI : ScreenUI
{
    [Header("DebugUI")]
    public Button DebugUI_Close;
    public Text DebugText;

    [Header("FSG Helpers")]
    public Button SendLogsButton;
    public Button OpenCSToolButton;

    public CustomerSupportUI CustomerSupportUIInstance;
    
    private bool _showUI;
    private int _validTouches;
    private float _screenWidth;
    private float _screenHeight;
    /// <summary>
    /// Seconds the corner gesture has been held. It grows only on frames with exactly four touches,
    /// two of them in the corner zones, and is zeroed on any frame without four touches.
    /// </summary>
    private float _elapsedTimeSinceFirstTouch;

    private const float TOUCH_AREA_PERCENTAGE = 0.2f;
    private const float TIME_TO_SHOW_DEBUG_UI = 0.4f;

    private void Awake()
    {
        this.CheckReferenceSet(DebugUI_Close);
        this.CheckReferenceSet(DebugText);

        this.CheckReferenceSet(SendLogsButton);
        this.CheckReferenceSet(OpenCSToolButton);
        
        // The send-logs button starts hidden, though OnEnable still wires its listener.
        SendLogsButton.gameObject.SetActive(false);
    }
    
    private void Start()
    {
        _showUI = false;
        _validTouches = 0;
        _elapsedTimeSinceFirstTouch = 0;
        // Screen size is read once at start and used for every later corner test.
        _screenWidth = Screen.width;
        _screenHeight = Screen.height;
    }

    private void Update()
    {
        HandleDebugInput();
    }

    private void OnEnable()
    {
        DebugUI_Close.onClick.AddListener(ToggleUI);
        SendLogsButton.onClick.AddListener(SendLogs);
        OpenCSToolButton.onClick.AddListener(OpenCsToolButtonClicked);
    }

    private void OnDisable()
    {
        DebugUI_Close.onClick.RemoveListener(ToggleUI);
        SendLogsButton.onClick.RemoveListener(SendLogs);
        OpenCSToolButton.onClick.RemoveListener(OpenCsToolButtonClicked);
    }

    private void RefreshUITexts()
    {
        StringBuilder contentForDebugUI = new StringBuilder();
        
        contentForDebugUI.AppendLine(string.Format("Environment: {0}", GameConstants.ENVIRONMENT));
        
        DebugText.text = contentForDebugUI.ToString();
    }

    private void HandleDebugInput()
    {
        if (Input.GetKeyDown(KeyCode.F12))
        {
            ToggleUI();
        }
        
        // Invoke debug UI by touching top right corner and bottom right corner at the same time
        int touchCount = Input.touchCount;
        // Exactly four touches are required, and exactly two of them must land in the zones below.
        // Touch positions start at the bottom-left, so on a 1000 by 2000 screen a zone touch needs
        // x of at least 800 and y of at most 400 or at least 1600.
        if (touchCount == 4)
        {
            _validTouches = 0;

            var allTouches = Input.touches;
            foreach (var touch in allTouches)
            {
                var position = touch.position;

                // Bottom right.
                if (position.x >= (_screenWidth * (1f - TOUCH_AREA_PERCENTAGE)) &&
                    position.y <= (_screenHeight * TOUCH_AREA_PERCENTAGE))
                {
                    _validTouches++;
                }
                // Top right.
                else if (position.x >= (_screenWidth * (1f - TOUCH_AREA_PERCENTAGE)) &&
                         position.y >= (_screenHeight * (1f - TOUCH_AREA_PERCENTAGE)))
                {
                    _validTouches++;
                }
            }

            // A four-touch frame without two zone touches leaves the timer where it is rather than
            // resetting it.
            if (_validTouches == 2)
            {
                _elapsedTimeSinceFirstTouch += Time.deltaTime;

                if (_elapsedTimeSinceFirstTouch > TIME_TO_SHOW_DEBUG_UI)
                {
                    ToggleUI();
                    // Setting -2 rather than 0 means the same held gesture must last another 2.4
                    // seconds before it toggles the overlay again. A single long press therefore
                    // does not flip it every frame.
                    _elapsedTimeSinceFirstTouch = -2;
                }
            }
        }
        else
        {
            _elapsedTimeSinceFirstTouch = 0;
        }
    }

    private void ToggleUI()
    {
        _showUI = !_showUI;
        ParentGameObject.SetActive(_showUI);
    }

    private void SendLogs()
    {
        string deviceName = "TODO Device name";
        string unknownPlayerId = "Not Logged In";
        string unknownPlayerName = "Name Not Set";

        LogsServiceSubmissionRequest logsRequest = new LogsServiceSubmissionRequest
        {
            projectCode = "FIF",
            serviceURL  = GameConstants.DEBUG_MANAGER_LOG_SUBMISSION_URL,
            playerId    = unknownPlayerId,
            playerDisplayName = unknownPlayerName,
            body        =
            $"Contact Email:{Environment.NewLine}" +
            $"{"None"}{Environment.NewLine}{Environment.NewLine}" +
            $"Comment:{Environment.NewLine}" +
            $"'{"None"}'",
            subject     = $"[FIF Logs - {GameConstants.ENVIRONMENT_APPLICATION_VERSION}] - '{deviceName}'"
        };

        // The button stays disabled until one of the two callbacks runs, so a second request
        // cannot be sent while one is pending.
        SendLogsButton.interactable = false;

        FSGDebugManager.Instance.SendLogs(logsRequest,
            (LogsServiceSubmissionResponse success) =>
            {
                SendLogsButton.interactable = true;
            }, (LogsServiceSubmissionResponse error) =>
            {
                FSGDebug.LogErrorFormat("Send logs failed: {0}", error.errorMessage);
                SendLogsButton.interactable = true;
            });
    }

    private void OpenCsToolButtonClicked()
    {
        CustomerSupportUIInstance.Show(true);
    }
}
