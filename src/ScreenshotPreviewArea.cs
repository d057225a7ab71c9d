using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks the RawImage ShareGifManager shows the screenshot in.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class ScreenshotPreviewArea : MonoBehaviour
{
}
