/*
 * A data-less event class; GetData returns the very instance it is called on.
 */
using UnityEngine;

public class PlayerHeadshotEnemyEvent : IGameWorldEvent<PlayerHeadshotEnemyEvent>
{
    public PlayerHeadshotEnemyEvent()
    {
    }

    PlayerHeadshotEnemyEvent IGameWorldEvent<PlayerHeadshotEnemyEvent>.GetData()
    {
        return this;
    }
}
