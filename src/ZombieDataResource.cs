using System.Collections.Generic;
using GameDataEditor;

/// <summary>
/// The skin of every enemy type in the game data. Each skin is a local prefab in Resources named
/// like its enemy type, e.g. "walker". Built on first use.
/// </summary>
public class ZombieDataResource
{
    private static ZombieDataResource instance_;
    public static ZombieDataResource Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = new ZombieDataResource();
            }
            return instance_;
        }
    }

    public DictionaryPrefabResource modelSkinToUse = new DictionaryPrefabResource();

    private ZombieDataResource()
    {
        List<string> enemyTypes;
        GDEDataManager.GetAllDataKeysBySchema("Enemy", out enemyTypes);
        foreach (string type in enemyTypes)
        {
            modelSkinToUse[type] = new PrefabResource { prefabName = type, remotePrefabName = string.Empty };
        }
    }
}
