/*
 * When a collider tagged Player enters the trigger, destroys every listed object and, if
 * selfDestroy is set, this object too.
 */
using UnityEngine;
using System.Collections.Generic;

public class destroyOnTriggerEnter : MonoBehaviour 
{
	public List<GameObject> objectsToDelete = new List<GameObject> ();
	public bool selfDestroy = true;
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.tag == "Player") {
			foreach (GameObject g in objectsToDelete) {
				Destroy (g);
			}
			if (selfDestroy) {
				Destroy (gameObject);
			}
		}
	}
}
