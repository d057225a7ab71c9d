/*
 * Pauses time while this object is enabled; disabling restores normal speed and clears
 * GameController.isOnExit.
 */
using UnityEngine;

public class ExitInteractionContext : MonoBehaviour
{
	private void OnEnable()
	{
		TimeScaleManager.Instance.SetTimeScale(0f, "ExitInteractionContext", -1f);
	}

	private void OnDisable()
	{
		TimeScaleManager.Instance.SetTimeScale(1f, "ExitInteractionContext", -1f);
		GameController.Instance.isOnExit = false;
	}
}
