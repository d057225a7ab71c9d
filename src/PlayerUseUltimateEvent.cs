/*
 * An event without data fields; its GetData returns the instance itself as payload.
 */
using UnityEngine;

public class PlayerUseUltimateEvent : IGameWorldEvent<PlayerUseUltimateEvent>
{
    public PlayerUseUltimateEvent()
    {
    }

    PlayerUseUltimateEvent IGameWorldEvent<PlayerUseUltimateEvent>.GetData()
    {
        return this;
    }
}
