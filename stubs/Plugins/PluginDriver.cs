// Stand-in support for the plug-ins' own frame loops (DOTween's tweens, F3D's timers, Giphy's callbacks): one hidden object steps them in the engine's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    internal sealed class PluginDriver : MonoBehaviour
    {
        static PluginDriver live;
        readonly List<Func<bool>> ticks = new List<Func<bool>>();

        /// <summary>Calls tick once a frame, from the next Update on, until it returns true. The driver is made on demand and kept across scenes.</summary>
        internal static void Run(Func<bool> tick)
        {
            if (live == null)
            {
                var go = new GameObject("[PluginDriver]");
                DontDestroyOnLoad(go);
                live = go.AddComponent<PluginDriver>();
            }
            live.ticks.Add(tick);
        }

        void Update()
        {
            foreach (Func<bool> tick in ticks.ToArray())
            {
                bool done;
                try { done = tick(); }
                catch (Exception e) { Debug.LogWarning("Plug-in update dropped: " + e); done = true; }
                if (done) ticks.Remove(tick);
            }
        }
    }
}
