/*
 * Plain data class, not a component, holding start and end indices.
 */
using UnityEngine;

public class SpawnSeqenceMarker 
{
    public int sequenceStartIndex;
    public int sequenceEndIndex;
}
