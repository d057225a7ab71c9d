/*
 * Supplies the adventure mode's level setup from one fixed level name, which keys both the
 * LevelDesign prefab loaded from Resources and the spawn sequence in GameData. The mode has no
 * round data: HasRoundData is false, and RoundData and RoundId throw NotSupportedException, so
 * callers must check HasRoundData first. Init sets the difficulty multiplier to 1.
 */
using UnityEngine;
using GameDataEditor;

public class AdventureModeEnvironment : IGameModeEnvironment
{
    private LevelDesign levelDesign_;

    public AdventureModeEnvironment()
    {
    }

    private string LEVEL_SS
    {
        get
        {
            return "mapA_endless1";
        }
    }

    GameController.GameMode IGameModeEnvironment.GameModeType => GameController.GameMode.ADVENTURE;

    LevelDesign IGameModeEnvironment.LevelDesign
    {
        get
        {
            var levelPrefabName = LEVEL_SS;
            // Loads and re-initialises the prefab on every read rather than caching it; a failed
            // load logs an error and returns null.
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
        // The first step must be a MOVE_PLAYER action, whose move point number is returned;
        // otherwise an error is logged and -1 returned.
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
