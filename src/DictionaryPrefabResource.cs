using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A prefab by name: local from Resources, or remote when remotePrefabName is set.
/// </summary>
public class PrefabResource
{
    public string prefabName;
    public string remotePrefabName;

    /// <summary>
    /// Null when Resources holds no prefab of that name.
    /// </summary>
    public GameObject prefab
    {
        get { return Resources.Load<GameObject>(prefabName); }
    }
}

public class DictionaryPrefabResource : Dictionary<string, PrefabResource>
{
}
