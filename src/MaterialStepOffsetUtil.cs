using UnityEngine;

/// <summary>
/// Description:
/// Animate object offset from the options provided, i.e. machine gun bullet, strobe, signal, etc
/// When to use it?
/// - Used to offset a material working in steps from the parameters provided, used mainly to
/// create animated spritesheets
///
/// How to setup it:
/// 1) Grab the sprite animation sheet and paste into a game object
/// 2) Add this component to it and edit the xframes & yframes value
/// </summary>
public class MaterialStepOffsetUtil : MonoBehaviour
{
    // Handles the amount of frames in which the spritesheet has divided on each axis
    public Vector2 FramesCount = Vector2.one;
    public float SecondsBetweenFrames = 0.1f;
    // Specify the material to alter the coordinates
    public Material MaterialToOffset;

    private int _totalFrames;
    private int _currentFrameIndex;
    private MeshRenderer _meshRenderer;
    // True when the material is the renderer's own copy, which this component then destroys with it.
    private bool _isMaterialInstanced;
    private float _elapsedTimeSinceChangingFrame = 0;

    private void Awake()
    {
        _meshRenderer = GetComponent<MeshRenderer>();
        // The flag must be set before the assignment below, because MaterialToOffset is no longer
        // null afterwards.
        _isMaterialInstanced = MaterialToOffset == null;
        if(MaterialToOffset == null)
            MaterialToOffset = _meshRenderer.material;
        // Both frame counts must be at least 1; a total of 0 makes the modulo below throw. For
        // example, a 4x2 sheet has 8 frames.
        _totalFrames = (int) (FramesCount.x*FramesCount.y);
    }

    private void Update()
    {
        _elapsedTimeSinceChangingFrame += Time.deltaTime;
        // The timer resets to 0 instead of subtracting, so leftover time is dropped and the frame
        // rate never catches up.
        if(_elapsedTimeSinceChangingFrame > SecondsBetweenFrames)
        {
            _elapsedTimeSinceChangingFrame = 0;

            // For example, on a 4x2 sheet, index 5 gives x = (5 % 4) / 4 = 0.25 and y = (int)(5 /
            // 4) / 2 = 0.5.
            var x = _currentFrameIndex%FramesCount.x/(FramesCount.x*1f);
            var y = (int) (_currentFrameIndex/FramesCount.x)/(FramesCount.y*1f);

            // Set the actual index
            _currentFrameIndex++;
            // The offset uses the index from before the increment, so frame 0 is shown first.
            _currentFrameIndex %= _totalFrames;

            MaterialToOffset.mainTextureOffset = new Vector2(x, y);
        }
    }

    void OnDestroy()
    {
        // http://docs.unity3d.com/ScriptReference/RenderTexture.OnDestroy.html
        MaterialToOffset.mainTextureOffset = Vector2.zero;
        // Only the renderer's own copy is destroyed; an assigned material is left in place.
        if(_isMaterialInstanced)
            Destroy(MaterialToOffset);
    }
}
