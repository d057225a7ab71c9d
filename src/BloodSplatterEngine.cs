using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blood on the screen when the player is hit: each Animate shows one random splatter at full
/// opacity, and every splatter fades out over fadeTime.
/// </summary>
public class BloodSplatterEngine : MonoBehaviour
{
    public Image[] splatters;
    public float fadeTime = 1f;

    public void Animate()
    {
        Image splatter = splatters[Random.Range(0, splatters.Length)];
        SetAlpha(splatter, 1f);
        splatter.gameObject.SetActive(true);
    }

    void Update()
    {
        foreach (Image splatter in splatters)
        {
            if (!splatter.gameObject.activeSelf)
            {
                continue;
            }

            float a = splatter.color.a - Time.deltaTime / fadeTime;
            SetAlpha(splatter, a);
            if (a <= 0f)
            {
                splatter.gameObject.SetActive(false);
            }
        }
    }

    static void SetAlpha(Image img, float a)
    {
        Color c = img.color;
        c.a = Mathf.Max(0f, a);
        img.color = c;
    }
}
