/*
 * Lets an implementer be told when an attack animation reaches its hit event.
 */
using UnityEngine;

public interface IAttackStateListener
{
    void RaiseOnAnimationHitEvent();
}
