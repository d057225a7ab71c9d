/*
 * Shows one weapon model chosen by key from a serialized map and keeps a rotator object turning
 * around its Y axis.
 */
using UnityEngine;

public class WeaponPreview : MonoBehaviour {

	[SerializeField] private StringToGameObject weapons;
	[SerializeField] private GameObject rotator;

	static private WeaponPreview instance_;
	
	static public WeaponPreview Instance {
		get {
			if (instance_ == null) {
				instance_ = FindObjectOfType<WeaponPreview>();
			}
			return instance_;
		}
	}

	public void SetWeaponDisplayed(string key){
		// Every entry is visited, so an unknown key hides all models.
		foreach (System.Collections.Generic.KeyValuePair<string, GameObject> kvp in weapons) {
			if (kvp.Key == key) {
				kvp.Value.SetActiveEx(true);
			} else {
				kvp.Value.SetActiveEx(false);
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 60 degrees per second of scaled time, so it stops when the time scale is 0.
		rotator.transform.Rotate (0, Time.deltaTime * 60, 0);
	}
}
