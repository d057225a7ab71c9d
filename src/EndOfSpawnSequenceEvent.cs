/*
 * A data-less event class; its GetData returns the instance itself as the payload.
 */
using UnityEngine;

public class EndOfSpawnSequenceEvent : IGameWorldEvent<EndOfSpawnSequenceEvent>
{
    public EndOfSpawnSequenceEvent()
    {
    }

    EndOfSpawnSequenceEvent IGameWorldEvent<EndOfSpawnSequenceEvent>.GetData()
    {
        return this;
    }
}
