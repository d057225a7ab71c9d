/*
 * A data-less event class; GetData hands back the instance itself.
 */
using UnityEngine;

public class NoMoreEnemyLeftEvent : IGameWorldEvent<NoMoreEnemyLeftEvent>
{
    public NoMoreEnemyLeftEvent()
    {
    }

    NoMoreEnemyLeftEvent IGameWorldEvent<NoMoreEnemyLeftEvent>.GetData()
    {
        return this;
    }
}
