/*
 * Prepares an endless round before its scene loads. It maps the selected world-map area to a map
 * and a spawn sequence, then flags the remote resources they need. Both lookups switch on the same
 * three areas: CITY_RUIN to mapA, HOSPITAL to mapB and CRASH_SITE to mapC, each paired with that
 * map's endless1 sequence. LoadRemoteResourcesIfNeeded collects the distinct spawned zombie types
 * and logs them. It then requires each type's remote prefab, and finally the map scene when map
 * data is in remote mode.
 */
using DarkTonic.MasterAudio;
using GameDataEditor;
using Selnetix.UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndlessModeInstaller : IGameModeInstaller
{
    private PlayingData pd;
    private GameData gd;

    public EndlessModeInstaller()
    {
        pd = PlayingData.Instance;
        gd = GameData.Instance;
    }

    bool IGameModeInstaller.GetMapNameToLoad(out string mapName)
    {
        var area = pd.worldMapSelectedArea;

        // The letters do not follow the case order: HOSPITAL gives mapB and CRASH_SITE gives mapC.
        // Any other area logs an error, sets an empty name and returns false.
        switch (area)
        {
            case WorldMapAreaSelectedEvent.AREA.CITY_RUIN:
                mapName = "mapA";
                break;
            case WorldMapAreaSelectedEvent.AREA.CRASH_SITE:
                mapName = "mapC";
                break;
            case WorldMapAreaSelectedEvent.AREA.HOSPITAL:
                mapName = "mapB";
                break;
            default:
                mapName = string.Empty;
                Debug.LogError("No mapping found : " + area + " EndlessModeInstaller::GetMapNameToLoad()");
                return false;
        }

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
        string LEVEL_SSID = string.Empty;
        var area = PlayingData.Instance.worldMapSelectedArea;
        // This switch mirrors GetMapNameToLoad, so the sequence matches the loaded map; for
        // example, HOSPITAL gives mapB here and mapB_endless1 there.
        switch (PlayingData.Instance.worldMapSelectedArea)
        {
            case WorldMapAreaSelectedEvent.AREA.CITY_RUIN:
                LEVEL_SSID = "mapA_endless1";
                break;
            case WorldMapAreaSelectedEvent.AREA.CRASH_SITE:
                LEVEL_SSID = "mapC_endless1";
                break;
            case WorldMapAreaSelectedEvent.AREA.HOSPITAL:
                LEVEL_SSID = "mapB_endless1";
                break;
            default:
                Debug.LogError("No mapping found : " + area + " EndlessModeInstaller::LEVEL_SSID");
                LEVEL_SSID = string.Empty;
                break;
        }
        List<Sequence> spawnSequence = gd.levelSequences[LEVEL_SSID];
        HashSet<string> uniqueZombies = new HashSet<string>();

        foreach (Sequence aSequence in spawnSequence)
        {
            // Only SPAWN steps contribute. The HashSet keeps one copy of each type, and null lists
            // and empty names are skipped.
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

    /// <summary>
    /// Builds a comma-joined list with a trailing comma; for example, types a and b log as "a,b,".
    /// </summary>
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
            // Unknown types are logged as data errors. Known types with an empty remote prefab
            // name need no download.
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

        // Nothing is required unless map data is in REMOTE mode and holds an entry for this map
        // name.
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
