using UnityEngine;

/*
 * Link 2 transforms together  (g -> t)
 *   with Animator::GetBoneTransform(HumanBodyBones.*)
 */
public class SyncBoneTransform : MonoBehaviour {

    public HumanBodyBones src;            //The ability for you to see which is the source of truth


    [Header("[Auto-Acquired] For easier reference to ragdoll rigidbody when handling collisions")]
    public Rigidbody srcRigidBody;

    Transform srcTrans;
    Animator animator;
    Transform trans;

    void Awake()
    {
        trans = transform;

        // Needs an Animator on this object or a parent. GetBoneTransform returns null for a
        // non-humanoid rig, and the next lines would throw.
        animator = GetComponentInParent<Animator>();

        srcTrans = animator.GetBoneTransform(src);
        srcRigidBody = srcTrans.GetComponent<Rigidbody>();
        if (null == srcRigidBody)
        {
            Debug.LogError("Bone transform " + srcTrans + " doesn't have a rigidbody!");
        }

        // Registers even when no Rigidbody was found, since the missing one is only logged.
        BoneTransformManager.Instance.Add(srcTrans, trans, this.gameObject);
    }

    float timer;
    public int fps = 30;
    float fpsSeconds;
}
