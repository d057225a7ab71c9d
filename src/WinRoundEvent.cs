/*
 * A data-less event; GetData returns the instance itself.
 */
using UnityEngine;

public class WinRoundEvent : IGameWorldEvent<WinRoundEvent>
{
    public WinRoundEvent()
    {
    }

    WinRoundEvent IGameWorldEvent<WinRoundEvent>.GetData()
    {
        return this;
    }
}
