using UnityEngine;
using System.Collections;

/// <summary>
/// This class is useless, simply put "Spawn" in spawnSequence table!
/// </summary>
public class SpawnZombieHere : MonoBehaviour {

    public string zombieType;

    /// <summary>
    /// Static, so all instances share one lookup. Unity's overloaded null test makes a destroyed
    /// controller look null, so it is looked up again.
    /// </summary>
    static ZombieController zombieController;

    // Use this for initialization
    void Awake () {
        if (null == zombieController)
        {
            zombieController = FindObjectOfType<ZombieController>();
        }
	}
	
    void Start()
    {
        StartCoroutine(SpawnZombie());
    }

    IEnumerator SpawnZombie()
    {
        // Spawns one second after Start, not at once.
        yield return new WaitForSeconds(1.0f);

        if (null != zombieController)
        {
            zombieController.SpawnEnemyNew(this.transform.position, this.transform.rotation, zombieType, "WALKING", true);
        }
    }
}
