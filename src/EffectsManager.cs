using UnityEngine;
using Selnetix.UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// World effects: an explosion's flash and sound, removed after its lifetime.
/// </summary>
public class EffectsManager : SingletonMonoBehavior<EffectsManager>
{
    public GameObject explosionPrefab;
    public float explosionLifetime = 2f;

    public void ExplosionFx(Vector3 position, Quaternion rotation)
    {
        GameObject go = Instantiate(explosionPrefab, position, rotation);
        Destroy(go, explosionLifetime);
        MasterAudio.PlaySoundAndForget("explosion");
    }
}
