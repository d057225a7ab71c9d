using UnityEngine;

public class AnimationSpeedControl : MonoBehaviour {

	public string animname;
	public float speed;

	// Use this for initialization
	void Awake () {
		// animname must name a clip on this object's Animation component.
		GetComponent<Animation>()[animname].speed = speed;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
