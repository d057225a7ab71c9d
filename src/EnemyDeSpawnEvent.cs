/*
 * An event carrying one target GameObject fixed at construction; GetData returns the instance
 * itself, the class named EnemyDespawnEvent.
 */
using UnityEngine;

public class EnemyDespawnEvent : IGameWorldEvent<EnemyDespawnEvent>
{
    private GameObject target_;

    public EnemyDespawnEvent(GameObject target)
    {
        this.target_ = target;
    }

    public GameObject Target => target_;

    EnemyDespawnEvent IGameWorldEvent<EnemyDespawnEvent>.GetData()
    {
        return this;
    }
}
