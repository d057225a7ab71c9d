using UnityEngine;
using GameDataEditor;

/// <summary>
/// The player's gun hand (Player.guncontroller): fires the weapon PlayerWeapons shows, cancels
/// reloads and switches weapons.
/// </summary>
public class FPSController : MonoBehaviour
{
    [HideInInspector]
    public PlayerWeapons playerWeapons;

    Player player;

    void Awake()
    {
        player = GetComponentInParent<Player>();
        playerWeapons = player.GetComponentInChildren<PlayerWeapons>();
    }

    public void SwitchToWeapon(GDEWeaponData weapon)
    {
        Debug.Log("Switch to weapon " + weapon.Key);
        playerWeapons.SelectWeapon(weapon);
    }

    /// <summary>
    /// One shot: starts the shot cooldown, shows the weapon's shot and has WeaponController spend
    /// the round and fire the projectiles.
    /// </summary>
    public void Fire()
    {
        player.shootTimer = player.shootCooldownTime;
        playerWeapons.CurrentWeaponBehaviorComponent.Fire();
        WeaponController.Instance.FireOneBullet();
    }

    public void StopFiring()
    {
        WeaponBehavior weapon = playerWeapons.CurrentWeaponBehaviorComponent;
        if (weapon)
        {
            weapon.StopFiring();
        }
    }

    /// <summary>
    /// Drops a running reload without moving any ammo.
    /// </summary>
    public void CancelReload()
    {
        player.reloadTimer = 0f;
    }
}
