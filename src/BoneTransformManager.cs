using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps linked transforms in step: after the animator and physics have moved a bone, each
/// follower takes the bone's position and rotation. Links whose owner is destroyed are dropped.
/// </summary>
public class BoneTransformManager : Selnetix.UnityEngine.SingletonMonoBehavior<BoneTransformManager>
{
    private class Link
    {
        public Transform src;
        public Transform dst;
        public GameObject owner;
    }

    private List<Link> links = new List<Link>();

    public void Add(Transform src, Transform dst, GameObject owner)
    {
        links.Add(new Link { src = src, dst = dst, owner = owner });
    }

    private void LateUpdate()
    {
        links.RemoveAll(l => l.owner == null);
        foreach (Link l in links)
        {
            // Followers on inactive objects, such as decommissioned models, are left alone.
            if (!l.owner.activeInHierarchy)
                continue;
            l.dst.position = l.src.position;
            l.dst.rotation = l.src.rotation;
        }
    }
}
