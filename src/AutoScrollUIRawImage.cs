/*
 * Scrolls a RawImage's texture by shifting its uvRect by Speed every frame.
 */
using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class AutoScrollUIRawImage : MonoBehaviour
{
    private Rect _uvRect;
    public Vector2 Speed = new Vector2(0.001f, 0f);
    private RawImage _rawImageComponent;

    private void Awake()
    {
        MonobehaviourHelpers.CheckComponentExists(this, ref _rawImageComponent);
        _uvRect = _rawImageComponent.uvRect;
    }

    private void Update()
    {
        // The shift is applied per frame and not scaled by deltaTime, so the scroll speed follows
        // the frame rate.
        _uvRect.x += Speed.x;
        _uvRect.y += Speed.y;
        _rawImageComponent.uvRect = _uvRect;
    }
}
