using System.Collections;
using Selnetix.UnityEngine;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : SingletonMonoBehavior<ShopPanel>
{
    [SerializeField] Text textEffectPrefab;

    /// <summary>
    /// Floats "+amount" up from position for one second of real time, then removes it, so it also
    /// runs while the game is paused.
    /// </summary>
    public void TextEffect(Vector3 position, int amount)
    {
        Text txt = Instantiate(textEffectPrefab, position, Quaternion.identity);
        txt.transform.parent = transform;
        txt.text = "+" + amount;
        StartCoroutine(FloatUp(txt));
    }

    IEnumerator FloatUp(Text txt)
    {
        for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime)
        {
            txt.transform.position += Vector3.up * 50f * Time.unscaledDeltaTime;
            yield return null;
        }
        Destroy(txt.gameObject);
    }
}
