using System.Collections.Generic;
using GameDataEditor;

public class MapResource
{
    public string remoteSceneName;
}

/// <summary>
/// Where the map scenes come from. This build holds every map scene locally, so mapToUse lists
/// no remote scene.
/// </summary>
public class MapDataResource
{
    private static MapDataResource instance_;
    public static MapDataResource Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = new MapDataResource();
            }
            return instance_;
        }
    }

    public Enums.ResourceMode mode = Enums.ResourceMode.LOCAL;
    public Dictionary<string, MapResource> mapToUse = new Dictionary<string, MapResource>();
}
