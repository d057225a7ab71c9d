using UnityEngine;
using System.Collections;

public class StickScorchToGround : MonoBehaviour {


    // This allows us to cast a ray and adjust it to different heights
    public Transform raycastStart;

    //The Target that we want it to position to Ground
    public Transform targetToPositionToGround;

    //Tag of our target that we want it to anchor to
    public string tagTarget; //Our Ground Tag

    // The LayerMask
    public LayerMask layerMask;

    public float raycastDistance;
    public float yOffsetAboveGroundTarget;          //set != 0 if you want "shadow" FX above the raycast target surface
    public float yOffsetAboveGroundRaycastStart;    //set != 0 if you don't want to cast from dead center of Player. Eg. you want to cast from Player's hip.
    public bool  disableTargetIfNoGroundFound = true;

    void OnEnable() 
	{
        // Hidden until a valid ground hit is found. A miss, or a hit on a different tag, leaves it
        // hidden.
        if (targetToPositionToGround.gameObject.activeSelf)
            targetToPositionToGround.gameObject.SetActive(false);

		// Runs once for each enable. Re-enable the object to place the decal again.
		StartCoroutine(PositionScorchFX());
	}
	
	IEnumerator PositionScorchFX() {

		//We would like to yield untill the end of the frame so that all position updates (update, late update calculations and
		//animations) are calculated so our position will be accurate

		yield return new WaitForEndOfFrame();

		//
		//We can cast a ray, move the cast start pos up or down if needed 
		Vector3 raycastStartPos = raycastStart.position;
		// Example: start at y 1.0 with an offset of 0.5 casts from y 1.5, down as far as
		// raycastDistance.
		raycastStartPos.y += yOffsetAboveGroundRaycastStart;
     
		// Prepare a Ray Hit Info - we can use this to store information about where and what the cast ray hit
		RaycastHit hitInfo;

		// Do the Ray Cast
		if(Physics.Raycast(raycastStartPos, Vector3.down, out hitInfo, raycastDistance, layerMask.value)) {
          
            //if we hit the correct tag of the position target
            if (hitInfo.transform.tag.Equals(tagTarget)) {
                //we just move the entire position of the the target to the hit effect position
                Vector3 targetPos = hitInfo.point;
                // Example: a hit at y 0 with an offset of 0.02 puts the decal at y 0.02.
                targetPos.y += yOffsetAboveGroundTarget;
                targetToPositionToGround.position = targetPos;

                //Reactive the target, as it was disabled at the start of this function right away
                if (!targetToPositionToGround.gameObject.activeSelf)
                    targetToPositionToGround.gameObject.SetActive(true);
            }
		}
        else {
            if (targetToPositionToGround.gameObject.activeSelf)
                targetToPositionToGround.gameObject.SetActive(false);
        }
	}
}
