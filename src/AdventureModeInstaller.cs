/*
 * Prepares an adventure round before its scene loads. It names the map to load and flags the
 * remote resources the round needs. LoadRemoteResourcesIfNeeded first collects the distinct zombie
 * types spawned by a fixed spawn sequence and logs them. It then asks RemoteResources for each
 * type's remote prefab, and finally for the map's remote scene when map data is in remote mode.
 * Both data singletons are captured once, at construction.
 */
using DarkTonic.MasterAudio;
using GameDataEditor;
using Selnetix.UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdventureModeInstaller : IGameModeInstaller
{
    private PlayingData pd;
    private GameData gd;

    public AdventureModeInstaller()
    {
        pd = PlayingData.Instance;
        gd = GameData.Instance;
    }

    bool IGameModeInstaller.GetMapNameToLoad(out string mapName)
    {
        var area = pd.worldMapSelectedArea;
        // The map name is fixed to mapA, so this method always reports success.
        mapName = "mapA";

        return true;
    }

    void IGameModeInstaller.LoadRemoteResourcesIfNeeded()
    {
        var zombieTypesInLevel = GetAllZombieTypes();
        DebugZombieTypes(zombieTypesInLevel);
        FlagZombieRemoteResourcesIfNeeded(zombieTypesInLevel);
        FlagMapRemoteResourcesIfNeeded();
    }

    private List<string> GetAllZombieTypes()
    {
        // The spawn sequence key is fixed here, so the zombie list is always read from the same
        // sequence.
        string LEVEL_SSID = "mapA_endless1";
        List<Sequence> spawnSequence = gd.levelSequences[LEVEL_SSID];
        HashSet<string> uniqueZombies = new HashSet<string>();

        foreach (Sequence aSequence in spawnSequence)
        {
            // Only SPAWN steps name zombies. The HashSet drops repeats, so a type spawned in
            // several steps is listed once, and null lists and empty names are skipped.
            if (aSequence.action.Value == Sequence.ActionEnumValue.ACTION.SPAWN)
            {
                var inputValues = aSequence.s_zombie_type.GetInputValues();
                if (inputValues != null)
                {
                    foreach (string aValue in inputValues)
                    {
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            uniqueZombies.Add(aValue);
                        }
                    }
                }
            }
        }

        return new List<string>(uniqueZombies);
    }

    private void DebugZombieTypes(List<string> zombieTypesInLevel)
    {
        string outputValue = string.Empty;

        foreach (string aValue in zombieTypesInLevel)
        {
            outputValue += aValue + ",";
        }

        Debug.Log("Zombies in level: " + outputValue);
    }

    private void FlagZombieRemoteResourcesIfNeeded(List<string> zombieTypesInLevel)
    {
        foreach (string aValue in zombieTypesInLevel)
        {
            // A type with no entry in the skin map is logged as a data error and skipped. A known
            // type whose entry has an empty remote prefab name needs nothing downloaded.
            DictionaryPrefabResource map = ZombieDataResource.Instance.modelSkinToUse;
            if (map.ContainsKey(aValue))
            {
                if (!string.IsNullOrEmpty(map[aValue].remotePrefabName))
                {
                    RemoteResources.Require(map[aValue].remotePrefabName);
                }
            }
            else
            {
                Debug.LogError("ZombieDataResource doesn't contain " + aValue + ". Check your GDE for wrong data.");
            }
        }
    }

    private void FlagMapRemoteResourcesIfNeeded()
    {
        string mapName;
        (this as IGameModeInstaller).GetMapNameToLoad(out mapName);

        // The scene is required only when map data is in REMOTE mode and holds an entry for this
        // map name; otherwise nothing is flagged.
        if (MapDataResource.Instance.mode == Enums.ResourceMode.REMOTE)
        {
            if (MapDataResource.Instance.mapToUse.ContainsKey(mapName))
            {
                RemoteResources.Require(
                    MapDataResource.Instance.mapToUse[mapName].remoteSceneName
                    );
            }
        }
    }
}
