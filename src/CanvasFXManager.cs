using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;

/// <summary>
/// Screen feedback: the green heal flash and the floating damage numbers over hit enemies.
/// </summary>
public class CanvasFXManager : SingletonMonoBehavior<CanvasFXManager>
{
    public Image healFlash;
    public float healFlashTime = 0.5f;
    public WorldText dmgTextPrefab;
    public float dmgTextLifetime = 1.5f;

    float healTimer;

    public void HealFX()
    {
        healTimer = healFlashTime;
        healFlash.gameObject.SetActive(true);
    }

    /// <summary>
    /// A crit shows its number with a trailing "!".
    /// </summary>
    public void DmgFX(Vector3 position, float amt, bool wascrit)
    {
        GameObject go = Instantiate(dmgTextPrefab.gameObject, position, Quaternion.identity);
        go.GetComponent<WorldText>().text = Mathf.RoundToInt(amt) + (wascrit ? "!" : string.Empty);
        Destroy(go, dmgTextLifetime);
    }

    void Update()
    {
        if (healTimer <= 0f)
        {
            return;
        }

        // The flash fades out over healFlashTime.
        healTimer -= Time.unscaledDeltaTime;
        Color c = healFlash.color;
        c.a = Mathf.Clamp01(healTimer / healFlashTime);
        healFlash.color = c;
        if (healTimer <= 0f)
        {
            healFlash.gameObject.SetActive(false);
        }
    }
}
