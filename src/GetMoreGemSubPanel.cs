using UnityEngine;

/// <summary>
/// Opened (set active) when a purchase needs more gems than the player has; it holds the ways to
/// get more.
/// </summary>
public class GetMoreGemSubPanel : MonoBehaviour
{
}
