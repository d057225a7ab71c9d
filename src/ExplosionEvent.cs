/*
 * An event holding an explosion's position, radius, damage and force. All four are set once in the
 * constructor and exposed read-only, and GetData returns the instance itself as the payload.
 */
using UnityEngine;

public class ExplosionEvent : IGameWorldEvent<ExplosionEvent>
{
    private Vector3 position_;
    private float radius_;
    private float damage_;
    private float force_;

    public ExplosionEvent(Vector3 position, float radius, float damage, float force)
    {
        this.position_ = position;
        this.radius_ = radius;
        this.damage_ = damage;
        this.force_ = force;
    }

    public Vector3 Position => position_;

    public float Radius => radius_;

    public float Damage => damage_;

    public float Force => force_;

    ExplosionEvent IGameWorldEvent<ExplosionEvent>.GetData()
    {
        return this;
    }
}
