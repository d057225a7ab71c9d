using UnityEngine;

/// <summary>
/// Arrow at the screen edge pointing at its target while the target is outside the player's view.
/// Hidden while visible is false (a dead enemy).
/// </summary>
public class OffscreenIndicator : MonoBehaviour
{
    public GameObject arrow;
    public Transform target;
    public bool visible = true;
    // Half the view angle, in degrees.
    public float viewAngle = 30f;

    void LateUpdate()
    {
        Transform eye = GameController.Instance.player.transform;
        Vector3 dir = target.position - eye.position;
        // Bearing of the target from the player's facing: 0 ahead, +90 right, -90 left.
        float angle = Mathf.Atan2(Vector3.Dot(dir, eye.right), Vector3.Dot(dir, eye.forward)) * Mathf.Rad2Deg;
        arrow.SetActive(visible && Mathf.Abs(angle) > viewAngle);
        transform.localEulerAngles = new Vector3(0f, 0f, -angle);
    }
}
