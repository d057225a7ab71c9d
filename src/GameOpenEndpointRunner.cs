/*
 * Polls each frame until loading ends, then activates the endpoint and disables itself so Update
 * stops.
 */
using UnityEngine;

public class GameOpenEndpointRunner : MonoBehaviour
{
    [SerializeField]
    private TapjoyEndPointHere ep;

    private void Update()
    {
        if (LoadingManager.isLoading)
        {
            return;
        }

        this.ep.ActivateEndpoint();
        this.enabled = false;
    }
}
