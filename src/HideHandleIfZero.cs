using UnityEngine;
using UnityEngine.UI;

public class HideHandleIfZero : MonoBehaviour {

	[SerializeField]
	private GameObject handle;

	private Slider myslider = null;

	// Use this for initialization
	void Start () {
		myslider = GetComponent<Slider>();
	}
	
	// Update is called once per frame
	void Update () {
		// Hides the handle for near-empty values such as 0.005, not just exactly zero.
		if (myslider.value <= 0.01f) {
			Util.SetActiveEx (handle, false);
		} else {
			Util.SetActiveEx (handle, true);
		}
	}
}
