/*
 * Supplies the endless mode's level setup from the world map area held in PlayingData. That area
 * picks the level name used as key for both the LevelDesign prefab in Resources and the spawn
 * sequence in GameData. There is no round data: HasRoundData is false, and RoundData and RoundId
 * throw. Init sets the difficulty multiplier to 1.
 */
using UnityEngine;
using GameDataEditor;

public class EndlessModeEnvironment : IGameModeEnvironment
{
    private LevelDesign levelDesign_;

    public EndlessModeEnvironment()
    {
    }

    private string LEVEL_SS
    {
        get
        {
            var area = PlayingData.Instance.worldMapSelectedArea;
            // E.g., HOSPITAL maps to mapB_endless1; an area without a case logs an error and
            // yields an empty name.
            switch (PlayingData.Instance.worldMapSelectedArea)
            {
                case WorldMapAreaSelectedEvent.AREA.CITY_RUIN:
                    return "mapA_endless1";
                case WorldMapAreaSelectedEvent.AREA.CRASH_SITE:
                    return "mapC_endless1";
                case WorldMapAreaSelectedEvent.AREA.HOSPITAL:
                    return "mapB_endless1";
                default:
                    Debug.LogError("No mapping found : " + area + " EndlessModeEnvironment::LEVEL_SS");
                    return string.Empty;
            }
        }
    }

    GameController.GameMode IGameModeEnvironment.GameModeType => GameController.GameMode.ENDLESS;

    LevelDesign IGameModeEnvironment.LevelDesign
    {
        get
        {
            var levelPrefabName = LEVEL_SS;
            // The name is recomputed and the prefab reloaded on each read, so a change of area
            // between reads picks another prefab.
            levelDesign_ = Resources.Load<LevelDesign>(levelPrefabName);
            if (levelDesign_ == null)
            {
                Debug.LogError(string.Format("{0} spawn sequence prefab not found!", levelPrefabName));
            }
            else
            {
                levelDesign_.Init();
            }

            return levelDesign_;
        }
    }

    GDERoundData IGameModeEnvironment.RoundData => throw new System.NotSupportedException("Endless Mode doesn't have RoundData");

    bool IGameModeEnvironment.HasRoundData => false;

    GameDataEditor.Enums.Round IGameModeEnvironment.RoundId => throw new System.NotSupportedException("Endless Mode doesn't have RoundId");

    float IGameModeEnvironment.DifficultyMultiplier { get; set; }

    int IGameModeEnvironment.GetStartingMovePtNumber()
    {
        var ss = GameData.Instance.levelSequences[LEVEL_SS];
        // The sequence must open with MOVE_PLAYER; otherwise an error is logged and -1 returned.
        if (ss.Count <= 0 || ss[0].action.Value != Sequence.ActionEnumValue.ACTION.MOVE_PLAYER)
        {
            Debug.LogError("Spawn sequence first action must be MOVE!");
            return -1;
        }

        return ss[0].mp_pt.Value.Value;
    }

    void IGameModeEnvironment.Init()
    {
        var gmEnv = (IGameModeEnvironment)this;
        gmEnv.DifficultyMultiplier = 1;
    }

    void IGameModeEnvironment.Reset()
    {
        var gmEnv = (IGameModeEnvironment)this;
        var ld = gmEnv.LevelDesign;
    }
}
