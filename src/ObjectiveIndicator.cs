using UnityEngine;

/// <summary>
/// HUD arrow that points toward the marked objective, such as the exit, relative to where the
/// camera looks. It is hidden while no live objective is marked.
/// </summary>
public class ObjectiveIndicator : MonoBehaviour
{
    private static Transform target;

    public GameObject arrow;

    public static void MarkTarget(Transform t)
    {
        target = t;
    }

    private void LateUpdate()
    {
        bool show = target != null && target.gameObject.activeInHierarchy;
        arrow.SetActive(show);
        if (!show)
            return;

        // Straight ahead points up; a target to the right turns the arrow clockwise, e.g. 90
        // degrees for one directly to the camera's right.
        Vector3 local = Camera.main.transform.InverseTransformPoint(target.position);
        float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
    }
}
