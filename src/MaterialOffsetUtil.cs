using UnityEngine;

/// <summary>
/// Description:
/// Used to offset a material on a mesh renderer by incrementally changing the UV Offset X/Y values.
///
/// How to define:
/// Just slap this script into a MeshRenderer actor, and make sure to enter values into the Animation Speed X/Y parameters to see changes.
/// Setting:
/// Attach this to a game object and set the uv offset speed. The material gets automatically added, so to prevent multiple instances of materials to be added in different offset routines.
/// </summary>
public class MaterialOffsetUtil : MonoBehaviour
{
    private Vector2 _currentAnimationValue = Vector2.zero;
    private MeshRenderer _meshRenderer;
    // True once the material is the renderer's own copy, which this component then destroys with it.
    private bool _isMaterialInstanced;

    public Vector2 AnimationSpeed;

    // This will be used to change the main material UV offset
    public Material MaterialToOffset;

    public void Awake()
    {
        // A MeshRenderer is required when MaterialToOffset is left empty.
        _meshRenderer = GetComponent<MeshRenderer>();
        // An assigned material is edited directly and is never destroyed here. If it is a shared
        // asset, every user of it scrolls too.
        if(MaterialToOffset == null)
            RefreshMaterialInstance();
    }

    void OnDestroy()
    {
        // http://docs.unity3d.com/ScriptReference/RenderTexture.OnDestroy.html
        _currentAnimationValue.x = _currentAnimationValue.y = 0;
        // The offset returns to zero so a material that outlives this component does not keep the
        // last offset.
        MaterialToOffset.mainTextureOffset = _currentAnimationValue;
        if(_isMaterialInstanced)
            Destroy(MaterialToOffset);
    }

    /// <summary>
    /// http://feedback.unity3d.com/suggestions/mesh-renderer-$1-instead-of-material-getting-the-instanced-version-ed-each-time
    /// </summary>
    public void Update()
    {
        _currentAnimationValue.x -= AnimationSpeed.x * Time.deltaTime;
        _currentAnimationValue.y -= AnimationSpeed.y * Time.deltaTime;

        // Each offset wraps back into 0..1. For example, x going from 0.01 to -0.02 becomes 0.98.
        if(_currentAnimationValue.x < 0) _currentAnimationValue.x++;
        if(_currentAnimationValue.y < 0) _currentAnimationValue.y++;
        if(_currentAnimationValue.x > 1) _currentAnimationValue.x--;
        if(_currentAnimationValue.y > 1) _currentAnimationValue.y--;

        MaterialToOffset.mainTextureOffset = _currentAnimationValue;
    }

    public void RefreshMaterialInstance()
    {
        // Renderer.material returns this renderer's own copy, so it is flagged to be destroyed
        // with this component.
        MaterialToOffset = _meshRenderer.material;
        _isMaterialInstanced = true;
    }
}
