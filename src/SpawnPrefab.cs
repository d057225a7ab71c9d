using UnityEngine;


public class SpawnPrefab : MonoBehaviour
{
    public string name;

    void Awake()
    {
        GameObject o = Instantiate(RemoteResources.GetPrefab(name), transform.position, transform.rotation);
    }
}
