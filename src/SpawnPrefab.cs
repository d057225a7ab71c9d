/*
 * Spawns the downloaded prefab called name at this transform.
 */
using UnityEngine;


public class SpawnPrefab : MonoBehaviour
{
    public string name;

    void Awake()
    {
        Instantiate(RemoteResources.GetPrefab(name), transform.position, transform.rotation);
    }
}
