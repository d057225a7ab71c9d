using UnityEngine;

/// <summary>
/// A point in the game's flow where a Tapjoy placement may show its content.
/// </summary>
public class TapjoyEndPointHere : MonoBehaviour
{
    public TapjoyManager.PLACEMENT placement = TapjoyManager.PLACEMENT.GAME_OPEN;

    public void ActivateEndpoint()
    {
        TapjoyManager.Instance.ShowPlacementContent(placement);
    }
}
