using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A serialized key to GameObject table (keys[i] maps to values[i]), e.g. weapon keys to their
/// preview models; enumerates as key/value pairs.
/// </summary>
[System.Serializable]
public class StringToGameObject : IEnumerable<KeyValuePair<string, GameObject>>
{
    public List<string> keys = new List<string>();
    public List<GameObject> values = new List<GameObject>();

    public IEnumerator<KeyValuePair<string, GameObject>> GetEnumerator()
    {
        for (int i = 0; i < keys.Count; i++)
        {
            yield return new KeyValuePair<string, GameObject>(keys[i], values[i]);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
