/*
 * A data-less event; GetData hands back the same instance unchanged.
 */
using UnityEngine;

public class PlayerUseMedkitEvent : IGameWorldEvent<PlayerUseMedkitEvent>
{
    public PlayerUseMedkitEvent()
    {
    }

    PlayerUseMedkitEvent IGameWorldEvent<PlayerUseMedkitEvent>.GetData()
    {
        return this;
    }
}
