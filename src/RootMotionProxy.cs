using UnityEngine;

/// <summary>
/// Sits beside the model's Animator and passes its root motion callback on to the controller that
/// owns the model, which lives on a parent object.
/// </summary>
public class RootMotionProxy : MonoBehaviour
{
    public delegate void OnAnimatorMovingHandler();
    public event OnAnimatorMovingHandler OnAnimatorMoving;

    /// <summary>
    /// Handling this message means the animation itself no longer moves the model; the agent on
    /// the parent does.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (OnAnimatorMoving != null)
        {
            OnAnimatorMoving();
        }
    }
}
