/*
 * Test harness that cycles a HumanoidController through `prefabs` with Q, wrapping from the last
 * prefab back to the first; D triggers death and Semicolon resets.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkshopSceneDemo : MonoBehaviour {

	public List<GameObject> prefabs;

	public HumanoidController controller;

	int index = 0;

	void Start ()
	{
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Q))
		{
			index ++;
			if(index >= prefabs.Count)
			{
				index = 0;
			}

			controller.ReloadModel( prefabs[index] );
		}

		if (Input.GetKeyDown (KeyCode.D)) {
			controller.Die();
		}
		if(Input.GetKeyDown(KeyCode.Semicolon))
		{
			controller.Reset();
		}
	}
}
