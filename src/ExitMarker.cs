/*
 * Marks the exit for the objective indicator on Awake and sets GameController.isOnExit while
 * something is inside its trigger, playing an optional sound on entry.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ExitMarker : MonoBehaviour
{
	[SerializeField]
	private string sound;
    
    void Awake()
    {
    	ObjectiveIndicator.MarkTarget(this.transform);
	}

	/// <summary>
	/// Any collider counts; no tag or layer check is made.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if(!string.IsNullOrEmpty(sound))
		{
			MasterAudio.PlaySoundAndForget(sound);
		}
		GameController.Instance.isOnExit = true;
	}

	void OnTriggerStay(Collider other)
	{
		
	}

	private void OnTriggerExit(Collider other)
	{
		GameController.Instance.isOnExit = false;
	}
}
