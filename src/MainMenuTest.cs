/*
 * Main menu test script. It previews weapons by loading their prefabs through RemoteResources, and
 * on play it registers the bundles the game needs before switching to the "loading" scene. The two
 * play buttons differ only in the force-download flag they set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuTest : MonoBehaviour
{
	public Image imgWeaponPreview;
	public GameObject imgError;
	public List<string> gunDisplayNames;
	public Text txtWeaponLoadDebug;
	private int currentWeaponIndex = 0;


	public void NextWeapon (bool forceDownload)
	{
		RemoteResources.SetForceDownload (forceDownload);
		// The index advances before loading and wraps at the end of the list. With 3 names, index
		// 2 goes to 3 and wraps to 0. Because it starts at 0, the first call shows entry 1.
		currentWeaponIndex++;
		if (currentWeaponIndex >= gunDisplayNames.Count) {
			currentWeaponIndex = 0;
		}
	
		// Hides the old preview and error marker before the async load, so only the outcome of
		// this request is shown.
		imgWeaponPreview.gameObject.SetActive (false);
		imgError.SetActive (false);
		RemoteResources.GetPrefabAsync (gunDisplayNames [currentWeaponIndex], progress => {
			// Scales progress by 100 for a percentage-style readout.
			progress *= 100;
			txtWeaponLoadDebug.text = progress.ToString ();
		}, prefab => {
			if (prefab != null) {			
				WeaponInfo wep = prefab.GetComponent<WeaponInfo> ();
				// A prefab without WeaponInfo leaves the preview hidden, and no error is shown.
				if (wep != null) {
					imgWeaponPreview.sprite = wep.displayPic;
					imgWeaponPreview.gameObject.SetActive (true);
				}
			}
		}, () => {
			imgError.SetActive (true);
			Debug.LogError ("Can't load weapon assetbundle");
		});
	}

	public void PlayGameOnClick ()
	{
		RemoteResources.SetForceDownload (false);
		SetRequirements ();
		SceneManager.LoadScene ("loading");
	}

	public void PlayGameForceDownloadOnClick ()
	{
		RemoteResources.SetForceDownload (true);
		SetRequirements ();
		SceneManager.LoadScene ("loading");
	}

	void SetRequirements ()
	{
		RemoteResources.Require ("zombieaa_v01");
		RemoteResources.Require ("zombieabv1");
		RemoteResources.Require ("zombieac_a");
		RemoteResources.Require ("zombiead_a");
		RemoteResources.Require ("zombieaev1_");
		RemoteResources.Require ("a");
		RemoteResources.Require ("b");
		RemoteResources.Require ("c");
		RemoteResources.Require ("d");
		RemoteResources.Require ("e");
		RemoteResources.Require ("f");
		RemoteResources.Require ("g");

		// Also requires "myscene", the scene name Loader loads after the fetch.
		RemoteResources.Require ("myscene");
	}


}
