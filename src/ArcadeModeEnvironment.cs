/*
 * Supplies the arcade mode's level setup from the round chosen in GameEnvironment.RoundId. Init
 * must run first: it fetches that round's data and takes its difficulty multiplier. The round's
 * SpawnSequenceID then keys both the LevelDesign prefab in Resources and the spawn sequence in
 * GameData.
 */
using UnityEngine;
using GameDataEditor;

public class ArcadeModeEnvironment : IGameModeEnvironment
{
    private LevelDesign levelDesign_;
    private GDERoundData roundData;

    public ArcadeModeEnvironment()
    {
    }

    float IGameModeEnvironment.DifficultyMultiplier { get; set; }

    void IGameModeEnvironment.Init()
    {
        var gmEnv = (IGameModeEnvironment)this;
        roundData = GameData.Instance.GetRoundData(gmEnv.RoundId);
        gmEnv.DifficultyMultiplier = roundData.DifficultyMultiplier;
    }

    GameController.GameMode IGameModeEnvironment.GameModeType => GameController.GameMode.ARCADE;

    LevelDesign IGameModeEnvironment.LevelDesign
    {
        get
        {
            // Loaded once and cached; a failed load leaves the field null, so the next read logs
            // again and retries.
            if (levelDesign_ == null)
            {
                var levelId = roundData.SpawnSequenceID;
                levelDesign_ = Resources.Load<LevelDesign>(levelId);
                if (levelDesign_ == null)
                {
                    Debug.LogError(string.Format("{0} spawn sequence prefab not found!", levelId));
                }
                else
                {
                    levelDesign_.Init();
                }
            }

            return levelDesign_;
        }
    }

    void IGameModeEnvironment.Reset()
    {
        var gmEnv = (IGameModeEnvironment)this;
        var ld = gmEnv.LevelDesign;
    }

    int IGameModeEnvironment.GetStartingMovePtNumber()
    {
        var key = roundData.SpawnSequenceID;
        var ss = GameData.Instance.levelSequences[key];
        // Returns the first step's move point number, or -1 after logging when the sequence is
        // empty or starts with another action.
        if (ss.Count <= 0 || ss[0].action.Value != Sequence.ActionEnumValue.ACTION.MOVE_PLAYER)
        {
            Debug.LogError("Spawn sequence first action must be MOVE!");
            return -1;
        }

        return ss[0].mp_pt.Value.Value;
    }

    bool IGameModeEnvironment.HasRoundData => true;

    GDERoundData IGameModeEnvironment.RoundData => roundData;

    GameDataEditor.Enums.Round IGameModeEnvironment.RoundId => GameEnvironment.RoundId;
}
