using UnityEngine;

/// <summary>
/// The camera ShareGifManager renders by hand into its screenshot render texture.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScreenshotCamera : MonoBehaviour
{
    public Camera camera
    {
        get { return GetComponent<Camera>(); }
    }
}
