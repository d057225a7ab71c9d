/*
 * Downloads one asset bundle from a fixed base URL with UnityWebRequest, logging to an on-screen
 * Text. It then instantiates the bundle's asset of the same name at the origin. Start launches the
 * coroutine once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AssetBundleManager : MonoBehaviour
{
	private const string BASE_URL = "https://data.gamestudio.example/zh4/assetbundles/android/";
	public Text debugText;

	private void Log (object message)
	{
		debugText.text += message.ToString () + "\n";
	}

	void Start()
	{
		StartCoroutine(GetAssetBundle());
	}

	IEnumerator GetAssetBundle()
	{
		// The current tick count goes into the query string and also serves as the cache version,
		// so each run requests a fresh copy.
		uint cacheKiller = (uint)System.DateTime.UtcNow.Ticks;
		string cacheKillerNumber = System.DateTime.UtcNow.Ticks.ToString();

		Log("cacheKiller: " + cacheKillerNumber);

		// Unity checks the downloaded bundle against this CRC.
		uint crc = 0x4c35d91a;
		UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(BASE_URL+"zombieaa_v01?"+ cacheKillerNumber, cacheKiller, crc);
		www.SendWebRequest ();

		// Progress is polled once a second, so each log line shows progress as a percentage.
		while (!www.isDone) {
			Log ("Download progress: " + www.downloadProgress * 100 + "%");

			yield return new WaitForSeconds (1f);
		}

		if (www.isNetworkError || www.isHttpError) {
			Log (www.error);
		} else {
			// Get downloaded asset bundle

			AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);
			// Loads the asset whose name matches the bundle file and spawns it at the origin.
			Instantiate(bundle.LoadAsset("zombieaa_v01"), Vector3.zero, Quaternion.identity);
		}

		www.Dispose();
	}
}
