using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

/// <summary>
/// The weapons the player carries, each a child object built from its prefab. Only the selected
/// one is shown.
/// </summary>
public class PlayerWeapons : MonoBehaviour
{
    readonly Dictionary<string, WeaponBehavior> inventory = new Dictionary<string, WeaponBehavior>();

    public WeaponBehavior CurrentWeaponBehaviorComponent { get; private set; }

    /// <summary>
    /// The behaviour may be null when the weapon's prefab was not found.
    /// </summary>
    public void AddWeaponToInventory(GDEWeaponData weapon, WeaponBehavior behavior)
    {
        inventory[weapon.Key] = behavior;
        if (behavior)
        {
            behavior.gameObject.SetActive(false);
        }
    }

    public void SelectWeapon(GDEWeaponData weapon)
    {
        foreach (var pair in inventory)
        {
            if (pair.Value)
            {
                pair.Value.gameObject.SetActive(pair.Key == weapon.Key);
            }
        }
        CurrentWeaponBehaviorComponent = inventory[weapon.Key];
    }
}
