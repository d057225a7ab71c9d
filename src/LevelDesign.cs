/*
 * Indexes a level prefab's hierarchy: each direct child is a move point group, and that child's
 * own children are its spawn points. Init must run before any getter and rebuilds the arrays from
 * the current children. Getters take 1-based numbers, e.g., move group 1, spawn 2 is child 0's
 * child 1. The Validate methods check numbers against the live hierarchy and do not need Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDesign : MonoBehaviour
{
    [HideInInspector]
    public List<Transform>[] spawnPts;

    [HideInInspector]
    public Transform[] movePts;

    [HideInInspector]
    public bool hasValidGDEData;

    [HideInInspector]
    public Dictionary<string, List<string>> levelUsingSpawnSequenceIds;

    public void Init()
    {
        Debug.Log("Initialise");
        var nGroups = this.transform.childCount;
        spawnPts = new List<Transform>[nGroups];
        movePts = new Transform[nGroups];
        levelUsingSpawnSequenceIds = new Dictionary<string, List<string>>();

        for (int i = 0; i < nGroups; ++i)
        {
            List<Transform> group = new List<Transform>();
            Transform groupTransform = this.transform.GetChild(i);
            int count = groupTransform.childCount;
            for (int j = 0; j < count; ++j)
            {
                var child = groupTransform.GetChild(j);
                group.Add(child);
            }
            spawnPts[i] = group;
            // The group transform itself serves as the move point.
            movePts[i] = groupTransform;
        }
    }

    public List<Transform> GetSpawnPts(int moveGrpNumber)
    {
        // There is no range check; out-of-range numbers throw, so callers check with
        // ValidateMovePt or ValidateSpawnPt first.
        int gIdx = moveGrpNumber - 1;
        return spawnPts[gIdx];
    }

    public Transform GetSpawnPt(int moveGrpNumber, int spawnPtNumber)
    {
        int gIdx = moveGrpNumber - 1;
        int idx = spawnPtNumber - 1;
        return spawnPts[gIdx][idx];
    }

    public Transform GetMovePt(int moveGrpNumber)
    {
        int idx = moveGrpNumber - 1;
        return movePts[idx];
    }

    public Transform[] GetMovePts()
    {
        // Returns the internal array itself, so changes by callers affect this LevelDesign.
        return movePts;
    }

    public bool ValidateMovePt(int moveGrpNumber)
    {
        // E.g., 0 gives -1 and fails; with 3 children, 3 passes and 4 fails.
        int gIdx = moveGrpNumber - 1;
        if (gIdx < 0)
        {
            return false;
        }

        int nGroups = transform.childCount;
        if (gIdx >= nGroups)
        {
            return false;
        }

        return true;
    }

    public bool ValidateSpawnPt(int moveGrpNumber, int spawnNumber)
    {
        int gIdx = moveGrpNumber - 1;
        int idx = spawnNumber - 1;
        if (gIdx < 0 || idx < 0)
        {
            return false;
        }

        int nGroups = transform.childCount;
        if (gIdx >= nGroups)
        {
            return false;
        }

        int nSpawnPts = transform.GetChild(gIdx).childCount;
        if (idx >= nSpawnPts)
        {
            return false;
        }

        return true;
    }
}
