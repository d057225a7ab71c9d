using System.Collections;
using UnityEngine;

/// <summary>
/// Lives in the first scene. Kills before the warm-up frames have passed do not count for
/// achievements (Enemy sends ZombieDeathEvent only once isWarmupDone is set).
/// </summary>
public class Warmup : MonoBehaviour
{
    public static bool isWarmupDone;

    public int warmupFrames = 2;

    void Awake()
    {
        isWarmupDone = false;
    }

    IEnumerator Start()
    {
        for (int i = 0; i < warmupFrames; i++)
        {
            yield return null;
        }
        isWarmupDone = true;
        Debug.Log("Warmup done");
    }
}
