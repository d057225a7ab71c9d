/*
 * A data-less event; GetData returns the instance itself.
 */
using UnityEngine;

public class GrenadeUseEvent : IGameWorldEvent<GrenadeUseEvent>
{
    public GrenadeUseEvent()
    {
    }

    GrenadeUseEvent IGameWorldEvent<GrenadeUseEvent>.GetData()
    {
        return this;
    }
}
