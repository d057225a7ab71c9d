// Stand-in for FORGE3D's F3DTime timer service: callbacks repeated at a rate, stepped with the engine's frames (scaled time).
using System;
using System.Collections.Generic;
using UnityEngine;
using StandIns;

public class F3DTime
{
    public static F3DTime time = new F3DTime();

    readonly HashSet<int> live = new HashSet<int>();
    int lastId;

    /// <summary>Calls callback every rate seconds, count times (unending when count is 0 or less); gives the id RemoveTimer takes.</summary>
    public int AddTimer(float rate, int count, Action callback)
    {
        int id = ++lastId;
        float wait = rate;
        int left = count;
        live.Add(id);
        PluginDriver.Run(() =>
        {
            if (!live.Contains(id)) return true;
            if ((wait -= Time.deltaTime) > 0f) return false;
            wait += rate;
            callback();
            if (--left == 0) live.Remove(id);
            return !live.Contains(id);
        });
        return id;
    }

    public void RemoveTimer(int id) => live.Remove(id);
}
