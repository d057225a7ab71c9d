using UnityEngine;

public class Rotate : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Spins about the local Y axis at 100 degrees per second, whatever the frame rate.
        this.transform.Rotate( new Vector3( 0, Time.deltaTime * 100, 0 ) );
    }
}
