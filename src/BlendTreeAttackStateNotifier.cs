/*
 * Signals an attack hit from inside a blend-tree animator state. On each state update it finds the
 * mark whose blend value equals the current blend parameter. The first time playback in a loop
 * passes that mark's time, it raises the listener's hit once, and it re-arms when a new loop
 * starts.
 */
using UnityEngine;

public class BlendTreeAttackStateNotifier : StateMachineBehaviour
{
    [System.Serializable]
    public class BlendTreeTimeMark
    {
        [Tooltip("Value mark which identifies a motion")]
        public float blendValueMark;
        [Tooltip("% mark where the hit animation should register a hit on the logic")]
        public float playbackTimeMark;
    }

    [Tooltip("ID of the float variable related to the blend tree.")]
    public string blendValueID;
    public BlendTreeTimeMark[] marks;
    /// <summary>
    /// Latch that blocks repeated hits within one loop. It is reset while playback is still before
    /// the matched mark.
    /// </summary>
    private bool alreadyAttacked;

    [Header("Debug View")]
    [SerializeField]
    IAttackStateListener listener;

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (listener == null)
        {
            // Found lazily on the animator's parents and then cached.
            listener = animator.GetComponentInParent<IAttackStateListener>();
        }

        // Keeps only the progress in the current loop; for example, 2.3 becomes 0.3.
        float normalizedTime = stateInfo.normalizedTime % 1f;
        float blendvalue = animator.GetFloat(blendValueID);

        foreach(BlendTreeTimeMark mark in marks)
        {
            // Exact float equality, so the blend parameter must equal the mark exactly. The break
            // means only the first matching mark is used.
            if(mark.blendValueMark == blendvalue)
            {
                if (normalizedTime >= mark.playbackTimeMark)
                {
                    if (!alreadyAttacked)
                    {
                        listener.RaiseOnAnimationHitEvent();
                        alreadyAttacked = true;
                    }
                }
                else
                {
                    alreadyAttacked = false;
                }
                break;
            }
        }
    }

    
}
