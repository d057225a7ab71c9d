/*
 * An event with no payload fields; GetData returns the instance it is called on.
 */
using UnityEngine;

public class PlayerTossGrenadeEvent : IGameWorldEvent<PlayerTossGrenadeEvent>
{
    public PlayerTossGrenadeEvent()
    {
    }

    PlayerTossGrenadeEvent IGameWorldEvent<PlayerTossGrenadeEvent>.GetData()
    {
        return this;
    }
}
