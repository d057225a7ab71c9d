using UnityEngine;

/// <summary>
/// Marks a spawn point in a level layout: how enemies spawned here move, and which enemy ids may
/// not spawn here.
/// </summary>
public class EnemySpawnPoint : MonoBehaviour
{
    public enum EnemyMoveType
    {
        WALK,
        RUN,
        RANDOM,
    }

    public EnemyMoveType movetype = EnemyMoveType.WALK;
    public int[] restrictedenemiesid;
}
