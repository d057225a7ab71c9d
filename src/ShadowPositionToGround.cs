/*
 * Keeps a shadow under a tracked object in LateUpdate, taking X and Z from one transform, height
 * from a separately assigned ground transform plus yOffset, and a fixed rotation. StartHideShadow
 * hides the renderer after 3.5 s. Re-enabling the component cancels that, shows the renderer again
 * and parks the shadow far away until it is positioned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShadowPositionToGround : MonoBehaviour 
{
    public Transform trans;
    public float yOffset;

    public Transform takeXZPositionFromTarget;

    [Header("Set by controller when model is reloaded")]
    public Transform takeYPositionFromTarget;
    public MeshRenderer shadowRenderer;

    public Quaternion fixedRotation;

    public void SetTargetGroundPosToTrack(Transform target)
    {
        takeYPositionFromTarget = target;
    }

	void Awake ()
    {
        // Without the XZ source, LateUpdate would have nothing to follow, so the component
        // disables itself.
        if(takeXZPositionFromTarget == null)
        {
            Debug.LogError("ShadowPositionToGround needs a proper target");
            enabled = false;
            return;
        }
    }

    public void StartHideShadow()
    {
        StartCoroutine(HideShadow());
    }

	void OnEnable ()
    {
        StopAllCoroutines();
        shadowRenderer.enabled = true;
        // Parked far away so a stale position isn't seen. It stays there until a Y target is
        // assigned.
        trans.position = new Vector3(-9999, -9999, -9999);
    }

    IEnumerator HideShadow()
    {
        yield return new WaitForSeconds(3.5f);
        shadowRenderer.enabled = false;
    }
    void LateUpdate ()
    {
        ProcessConstrain();
    }

    void ProcessConstrain()
    {
        Vector3 targetXZPos = takeXZPositionFromTarget.position;
        if(takeYPositionFromTarget != null)
        {
            // E.g. XZ target at (2, 0, 5), ground at y 1 and yOffset 0.02 give (2, 1.02, 5).
            trans.position = new Vector3 ( targetXZPos.x, takeYPositionFromTarget.position.y + yOffset, targetXZPos.z );
        }
        trans.rotation = fixedRotation;
    }
}
