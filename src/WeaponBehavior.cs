using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Sits on each weapon prefab: how many projectiles one shot spawns, and the weapon's shot, reload
/// and melee effects.
/// </summary>
public class WeaponBehavior : MonoBehaviour
{
    public int projectilePerShot = 1;
    public GameObject muzzleFlash;
    public string shootSound = "shoot";
    public string reloadSound = "reload";
    public string meleeSound = "melee";

    public void Fire()
    {
        MasterAudio.PlaySoundAndForget(shootSound);
        SetFlash(true);
    }

    public void StopFiring()
    {
        SetFlash(false);
    }

    public void Reload()
    {
        SetFlash(false);
        MasterAudio.PlaySoundAndForget(reloadSound);
    }

    public void Melee()
    {
        SetFlash(false);
        MasterAudio.PlaySoundAndForget(meleeSound);
    }

    void SetFlash(bool on)
    {
        if (muzzleFlash != null && muzzleFlash.activeSelf != on)
        {
            muzzleFlash.SetActive(on);
        }
    }
}
