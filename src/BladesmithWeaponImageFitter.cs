/*
 * Each time the object is enabled, sets the weapon image's rotation, and its size if
 * IsSizeAffected is set, from the camera's aspect ratio.
 */
using UnityEngine;


public class BladesmithWeaponImageFitter : MonoBehaviour
{
    #region Inspector
    public RectTransform WeaponImageRectTransform;

    public Vector3 RotationForWideScreens;
    public Vector3 RotationForBoxedScreens;

    public bool IsSizeAffected;
    #endregion

    #region PrivateVariables
    private static readonly Vector2 FOUR_BY_THREE_SIZE_DELTA_FIX = new Vector2(-150, 160);
    private static readonly Vector2 SIXTEEN_BY_NINE_SIZE_DELTA_FIX = new Vector2(-100, 160);
    #endregion

    #region UnityMethods
    private void OnEnable()
    {
        FitImage();
    }
    #endregion

    #region Privates
    private void FitImage()
    {
        var currentAspect = FSGSingleton<CameraManager>.Instance.CameraInstance.aspect;

        // The three tests reduce to aspect >= 1.6. An aspect of 1.78 takes the wide branch, 1.33
        // takes the boxed branch, and anything below 1.3 changes nothing, so the previous rotation
        // and size stay.
        if (currentAspect >= 2.1f || currentAspect >= 1.7f || currentAspect >= 1.6f)
        {
            WeaponImageRectTransform.transform.rotation = Quaternion.Euler(RotationForWideScreens);

            // Without IsSizeAffected only the rotation changes; sizeDelta is left as it is.
            if(IsSizeAffected)
            {
                WeaponImageRectTransform.sizeDelta = SIXTEEN_BY_NINE_SIZE_DELTA_FIX;
            }
        }
        else if (currentAspect >= 1.3f)
        {
            WeaponImageRectTransform.transform.rotation = Quaternion.Euler(RotationForBoxedScreens);

            if(IsSizeAffected)
            {
                WeaponImageRectTransform.sizeDelta = FOUR_BY_THREE_SIZE_DELTA_FIX;
            }
        }
    }
    #endregion
}
