/*
 * Resizes a UI Image to its native size when UpdateImageSize is called. Without an assigned
 * target, Awake takes the Image on the same object; if there is none, the call only logs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageNativeSizer : MonoBehaviour
{
    public Image imageTarget;
    public bool useSetNativeSize = true;

    private void Awake()
    {
        if (imageTarget == null)
        {
            imageTarget = GetComponent<Image>();
        }
    }

    public void UpdateImageSize()
    {
        if (imageTarget == null)
        {
            Debug.LogError("You need a valid image target");
            return;
        }

        if (useSetNativeSize)
        {
            imageTarget.SetNativeSize();
        }
    }
}
