/*
 * Clears the EasyDecal, cached once in Awake, each time this pooled object is re-enabled.
 */
using ch.sycoforge.Decal;
using UnityEngine;

using UnityEngine.UI;

public class BulletHoleRecycler : MonoBehaviour 
{
    private EasyDecal decal;
    private void Awake()
    {
        decal = this.GetComponent<EasyDecal>();	
    }

    void OnEnable () 
    {
        decal.Reset();
    }

    void Update () 
    {
	
    }

}
