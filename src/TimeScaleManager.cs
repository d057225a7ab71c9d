using System.Collections.Generic;
using UnityEngine;
using Selnetix.UnityEngine;

/// <summary>
/// Persistent. Each key holds its own time scale request and Time.timeScale is the smallest live
/// one, so a pause (0) wins over a slowdown (0.3) and 1 when none is left.
/// </summary>
public class TimeScaleManager : SingletonMonoBehavior<TimeScaleManager>
{
    // key -> (scale, real time at which the request lapses; infinity keeps it)
    readonly Dictionary<string, (float scale, float until)> requests = new Dictionary<string, (float scale, float until)>();
    float realTime;

    void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A duration of 0 or more drops this key's request after that many unscaled seconds; -1 keeps
    /// it until the key is set again.
    /// </summary>
    public void SetTimeScale(float scale, string key, float duration = -1f)
    {
        requests[key] = (scale, duration >= 0f ? realTime + duration : float.PositiveInfinity);
        Apply();
    }

    void Update()
    {
        realTime += Time.unscaledDeltaTime;
        List<string> lapsed = null;
        foreach (var pair in requests)
        {
            if (pair.Value.until <= realTime)
            {
                (lapsed = lapsed ?? new List<string>()).Add(pair.Key);
            }
        }

        if (lapsed != null)
        {
            foreach (string key in lapsed)
            {
                requests.Remove(key);
            }
            Apply();
        }
    }

    void Apply()
    {
        float scale = 1f;
        foreach (var request in requests.Values)
        {
            scale = Mathf.Min(scale, request.scale);
        }
        Time.timeScale = scale;
    }
}
