/*
 * Abstract base for creature controllers. It declares the movement, combat and lifecycle commands
 * that subclasses implement, and two events that subclasses raise through protected helpers.
 */
using UnityEngine;

public abstract class GenericController : MonoBehaviour
{
    public delegate void OnAttackAnimationHitHandler();
    public event OnAttackAnimationHitHandler OnAttackAnimationHit;
    public delegate void OnReachDestinationHandler();
    public event OnReachDestinationHandler OnReachDestination;

    /// <summary>
    /// Latch shared with subclasses. They set it when raising OnReachDestination and clear it when
    /// a new destination is set.
    /// </summary>
    protected bool hasFiredReachDestinationEvent = false;

    public abstract void ReloadModel(GameObject prefab);
    public abstract void Reset();
    public abstract void SetAttackSpeed(float multiplier);
    public abstract void SetWalkSpeed(float multiplier);
    public abstract void SetRunSpeed(float multiplier);
    public abstract void SetDestination(Vector3 target);
    public abstract bool IsReachedDestination();
    public abstract void Idle();
    public abstract void Crawl();
    public abstract void Walk();
    public abstract void Run();
    public abstract void Attack();
    public abstract void StopAttack();
    public abstract bool IsAttacking();
    public abstract void Die();
    public abstract void Hurt();
    public abstract void DieWithForce(Rigidbody targetRb, Vector3 force, ForceMode forceMode);
    public abstract void DieWithExplosiveForce(Rigidbody targetRb, float forceAmt, Vector3 explosionPosition, float explosionRadius);

    /// <summary>
    /// The null check makes raising the event a no-op when there are no subscribers.
    /// </summary>
    protected void InvokeReachDestinationEvent()
    {
        if (OnReachDestination != null)
        {
            OnReachDestination();
        }
    }

    protected void InvokeAttackAnimationHitEvent()
    {
        if (OnAttackAnimationHit != null)
        {
            OnAttackAnimationHit();
        }
    }
}
