/*
 * World-space label with a matching shadow text that fades out after fadeaftertime seconds, and is
 * reset for reuse when a PathologicalGames SpawnPool spawns it.
 */
using UnityEngine;
using PathologicalGames;

public class WorldText : MonoBehaviour
{
    public TextMesh pwrtext;
    public string text;
    public TextMesh pwrshadow;
    public float fadeaftertime;

    private float fadetimer;
    private float alpha = 1.0f;

    // Use this for initialization
    void Start()
    {
        fadetimer = fadeaftertime;
    }
    /// <summary>
    /// Pool spawn callback: recycled instances start fully opaque with a fresh timer, and the
    /// shadow copies the current text.
    /// </summary>
    void OnSpawned(SpawnPool pool)
    {
        alpha = 1.0f;
        fadetimer = fadeaftertime;
        pwrshadow.text = pwrtext.text;
        Color c = pwrtext.color;
        c.a = alpha;
        pwrtext.color = c;
        c = pwrshadow.color;
        c.a = alpha;
        pwrshadow.color = c;
    }

    void Update()
    {
        // Copies text only when it has changed, keeping the main and shadow labels identical.
        if (pwrtext.text != text)
        {
            pwrtext.text = text;
            pwrshadow.text = text;
        }
        fadetimer -= Time.deltaTime;
        if (fadetimer <= 0.0f)
        {

            fadetimer = 0.0f;
            if (alpha > 0.0f)
            {
                // Alpha falls by 2 per second, so the fade lasts about 0.5 s. E.g. fadeaftertime 1
                // makes the label invisible about 1.5 s after spawn.
                alpha -= Time.deltaTime * 2.0f;
                Color c = pwrtext.color;
                c.a = alpha;
                pwrtext.color = c;
                c = pwrshadow.color;
                c.a = alpha;
                pwrshadow.color = c;
            }
        }
    }

}
