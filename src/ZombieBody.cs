using UnityEngine;

/// <summary>
/// Body hit zone. A shot whose raycast finds this collider hurts the Enemy above it.
/// </summary>
public class ZombieBody : MonoBehaviour
{
    public void Damage(float amt)
    {
        GetComponentInParent<Enemy>().Damage(amt);
    }
}
