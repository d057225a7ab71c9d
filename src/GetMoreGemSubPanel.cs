using UnityEngine;

/// <summary>
/// Opened (set active) when a purchase needs more gems than the player has; it holds the ways to
/// get more and closes with its close button.
/// </summary>
public class GetMoreGemSubPanel : MonoBehaviour
{
    public void CloseButton()
    {
        gameObject.SetActive(false);
    }
}
