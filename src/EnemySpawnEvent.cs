/*
 * An event carrying a single target GameObject set in the constructor; GetData returns this same
 * instance.
 */
using UnityEngine;

public class EnemySpawnEvent : IGameWorldEvent<EnemySpawnEvent>
{
    private GameObject target_;

    public EnemySpawnEvent(GameObject target)
    {
        this.target_ = target;
    }

    public GameObject Target => target_;

    EnemySpawnEvent IGameWorldEvent<EnemySpawnEvent>.GetData()
    {
        return this;
    }
}
