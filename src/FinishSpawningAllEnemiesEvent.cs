/*
 * A data-less event class; GetData returns the instance itself for listeners to receive.
 */
using UnityEngine;

public class FinishSpawningAllEnemiesEvent : IGameWorldEvent<FinishSpawningAllEnemiesEvent>
{
    public FinishSpawningAllEnemiesEvent()
    {
    }

    FinishSpawningAllEnemiesEvent IGameWorldEvent<FinishSpawningAllEnemiesEvent>.GetData()
    {
        return this;
    }
}
