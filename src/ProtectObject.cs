using UnityEngine;

/// <summary>
/// The target of a protect round. While it exists enemies chase and hit it instead of the player,
/// and its hp reaching 0 counts as the player's death.
/// </summary>
public class ProtectObject : MonoBehaviour
{
    public float maxhp = 500f;
    public float hp;

    void Awake()
    {
        hp = maxhp;
    }

    public void Damage(float amt)
    {
        hp = Mathf.Max(0f, hp - amt);
    }
}
