/*
 * At start, applies a saved BGM bus volume to the first PlaylistController in the scene; a null
 * result means nothing is saved, so the playlist keeps its own volume.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class SetBgmVolume : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		float? lastBgmVol = PersistentAudioSettings.GetBusVolume("BGM");
		if(lastBgmVol != null)
		{
			GameObject.FindObjectOfType<PlaylistController>().PlaylistVolume = lastBgmVol.Value;
		}
    }
}
