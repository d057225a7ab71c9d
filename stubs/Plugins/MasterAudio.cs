// Stand-in for Dark Tonic's Master Audio: records the sounds asked for and plays nothing.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        /// <summary>Sound group names in the order they were asked for.</summary>
        public static readonly List<string> SoundsPlayed = new List<string>();

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
                                              string variationName = null, double? timeToSchedulePlay = null)
        {
            SoundsPlayed.Add(sType);
            return true;
        }
    }

    public class PlaylistController : MonoBehaviour
    {
        public float PlaylistVolume { get; set; } = 1f;
    }

    public static class PersistentAudioSettings
    {
        /// <summary>The bus volume saved in PlayerPrefs, or null when none was saved.</summary>
        public static float? GetBusVolume(string busName)
        {
            string key = "MasterAudio_BusVolume_" + busName;
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : (float?)null;
        }
    }
}
