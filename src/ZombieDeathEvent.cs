/*
 * A data-less event; GetData returns this same instance.
 */
using UnityEngine;

public class ZombieDeathEvent : IGameWorldEvent<ZombieDeathEvent>
{
    public ZombieDeathEvent()
    {
    }

    ZombieDeathEvent IGameWorldEvent<ZombieDeathEvent>.GetData()
    {
        return this;
    }
}
