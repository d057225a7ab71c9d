using UnityEngine;

/// <summary>
/// Head hit zone. A shot whose raycast finds this collider hurts the Enemy above it and counts as
/// a headshot.
/// </summary>
public class ZombieHead : MonoBehaviour
{
    public void Damage(float amt)
    {
        Enemy enemy = GetComponentInParent<Enemy>();
        // Only a hit on a live enemy counts as a headshot.
        if (enemy.hp > 0)
        {
            GameController.Instance.headshotcounter++;
            // Paid like a kill's 5 coins; the game over panel adds hscoinscounter to the round's coins.
            GameController.Instance.hscoinscounter += 5;
            GameWorldEvent<PlayerHeadshotEnemyEvent>.Send(this, new PlayerHeadshotEnemyEvent());
        }
        enemy.Damage(amt);
    }
}
