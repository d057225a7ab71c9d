/*
 * Holds a single SyncBoneTransform reference, bodyArea, with no behaviour of its own.
 */
using UnityEngine;

public class SimpleRootBoneTransform : MonoBehaviour 
{
    public SyncBoneTransform bodyArea;
}
