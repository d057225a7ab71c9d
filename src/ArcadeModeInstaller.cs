/*
 * Prepares an arcade round before its scene loads. It resolves the selected level's map name and
 * spawn sequence from game data, and flags the remote prefabs and scene the round will need. The
 * level key is built once at construction from the selected level number, so a later change to
 * that number does not affect an existing installer. LoadRemoteResourcesIfNeeded gathers the
 * distinct zombie types from the level's spawn sequence and logs them. It then requires each
 * type's remote prefab and then the map's remote scene.
 */
using DarkTonic.MasterAudio;
using GameDataEditor;
using Selnetix.UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArcadeModeInstaller : IGameModeInstaller
{
    private PlayingData pd;
    private GameData gd;
    private string LEVEL_KEY_STRING;

    public ArcadeModeInstaller()
    {
        pd = PlayingData.Instance;
        gd = GameData.Instance;

        // For level number 7 the key is level7. The same key looks up both the map name and the
        // round data.
        LEVEL_KEY_STRING = "level" + pd.SelectedLevelNumber.ToString();
    }

    bool IGameModeInstaller.GetMapNameToLoad(out string mapName)
    {
        mapName = gd.GetMapName(LEVEL_KEY_STRING);
        // A null map name is logged and reported as failure, and FlagMapRemoteResourcesIfNeeded
        // then skips the map step.
        if (mapName == null)
        {
            Debug.LogError("ArcadeModeInstaller::TryGetMapName() -> RoundData GetMapName is null! Level Number is: " + pd.SelectedLevelNumber);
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
        GDERoundData roundData = gd.GetRoundData(this.LEVEL_KEY_STRING);
        // The round data names which spawn sequence the level uses, so the zombie list follows the
        // selected level.
        string LEVEL_SSID = roundData.SpawnSequenceID;
        List<Sequence> spawnSequence = gd.levelSequences[LEVEL_SSID];
        HashSet<string> uniqueZombies = new HashSet<string>();

        foreach (Sequence aSequence in spawnSequence)
        {
            // Only SPAWN steps contribute, through a HashSet so each type appears once; null input
            // lists and empty names are skipped.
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

        foreach(string aValue in zombieTypesInLevel)
        {
            outputValue += aValue + ",";
        }

        Debug.Log("Zombies in level: " + outputValue);
    }

    private void FlagZombieRemoteResourcesIfNeeded(List<string> zombieTypesInLevel)
    {
        foreach(string aValue in zombieTypesInLevel)
        {
            DictionaryPrefabResource map = ZombieDataResource.Instance.modelSkinToUse;
            if (map.ContainsKey(aValue))
            {
                if (!string.IsNullOrEmpty(map[aValue].remotePrefabName))
                {
                    RemoteResources.Require(map[aValue].remotePrefabName);
                }
            } else
            {
                Debug.LogError("ZombieDataResource doesn't contain " + aValue + ". Check your GDE for wrong data.");
            }
        }
    }

    private void FlagMapRemoteResourcesIfNeeded()
    {
        string mapName;
        if (!(this as IGameModeInstaller).GetMapNameToLoad(out mapName))
            return;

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
