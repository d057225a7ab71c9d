/*
 * Test scene script that spawns twelve prefabs from RemoteResources in a row, and sends the player
 * back to the main menu on button click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameTest : MonoBehaviour
{

	public void MainMenuButtonOnClick ()
	{
		SceneManager.LoadScene ("mainmenu");
	}

	// Use this for initialization
	void Start ()
	{
		// Places the prefabs one unit apart along x, from -2 up to 9. The same twelve names are
		// passed to RemoteResources.Require in MainMenuTest.SetRequirements, so each one here has
		// to match an entry there.
		Object.Instantiate(RemoteResources.GetPrefab ("zombieaa_v01"), new Vector3(-2, 0 , 0), Quaternion. identity);	
		Object.Instantiate(RemoteResources.GetPrefab ("zombieabv1"), new Vector3(-1, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("zombieac_a"), new Vector3(0, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("zombiead_a"), new Vector3(1, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("zombieaev1_"), new Vector3(2, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("a"), new Vector3(3, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("b"), new Vector3(4, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("c"), new Vector3(5, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("d"), new Vector3(6, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("e"), new Vector3(7, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("f"), new Vector3(8, 0 , 0), Quaternion. identity);
		Object.Instantiate(RemoteResources.GetPrefab ("g"), new Vector3(9, 0 , 0), Quaternion. identity);
	}
}
