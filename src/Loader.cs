/*
 * Loading screen script. It starts the RemoteResources fetch, mirrors its status and progress into
 * the UI every frame, then loads "myscene" once the fetch ends. On error it stops and shows a
 * button back to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
	public Slider sliderProgress;
	public Text txtProgress;
	public Button btnMainMenu;
	public Text txtDebug;

	void Start ()
	{
		Load ();
	}

	void Load ()
	{
		StartCoroutine (DoLoad ());
	}

	public void BtnMainMenuOnClick ()
	{
		SceneManager.LoadScene ("mainmenu");
	}

	IEnumerator DoLoad ()
	{		
		RemoteResources.Fetch ();
		// The error check runs after the yield, so a failure is caught one frame after it happens.
		// The coroutine then ends without loading the game scene.
		while (RemoteResources.IsFetching ()) {
			txtProgress.text = RemoteResources.GetCurrentFetchStatusString ();
			sliderProgress.value = RemoteResources.GetFetchProgress ();
			yield return null;

			if (RemoteResources.IsFetchError ()) {
				txtProgress.text = "Fail to download resources.";
				Debug.LogError ("Fail to fetch");
				btnMainMenu.gameObject.SetActive (true);
				yield break;
			}
		}

		// Sets the slider one last time so it shows the final progress value, which the loop never
		// writes after fetching stops.
		sliderProgress.value = RemoteResources.GetFetchProgress ();
		txtProgress.text = "All resources needed downloaded.. loading game now!";
		Debug.Log ("All resources needed downloaded.. loading game now!");
		SceneManager.LoadScene ("myscene");
	}


	void Update() {
		// Runs every frame, even after an error, so the debug text keeps updating.
		txtDebug.text = RemoteResources.PrintProgressDebugText ();
	}

}
