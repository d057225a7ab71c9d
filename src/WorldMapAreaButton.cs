using UnityEngine;

/// <summary>
/// A world map area's button. A click sends WorldMapAreaButtonUserClickEvent, then
/// WorldMapAreaSelectedEvent with its area.
/// </summary>
public class WorldMapAreaButton : MonoBehaviour
{
    [SerializeField]
    WorldMapAreaSelectedEvent.AREA area;

    public void OnClick()
    {
        GameWorldEvent<WorldMapAreaButtonUserClickEvent>.Send(this, new WorldMapAreaButtonUserClickEvent());
        GameWorldEvent<WorldMapAreaSelectedEvent>.Send(this, new WorldMapAreaSelectedEvent(area));
    }
}
