/*
 * Gives scene code one shared access point to the current map's level layout and enemy spawn
 * points, handing most state to a game-mode-specific environment object. Awake allocates the
 * per-move-point lists and initializes that object. Reset restarts it and moves
 * currentMapMovePtNumber back to its starting point, and the move-point and spawn lookups then use
 * that number to index LevelDesign.
 */
using Selnetix.UnityEngine;
using UnityEngine;
using System.Collections.Generic;

using GameDataEditor;
using System;

using GDEnum = GameDataEditor.Enums;

public class GameEnvironment : MonoBehaviour {

    public List<int> allowedEnemiesId;
    private List<float> SpawnTimers; // per movePt

    private List<int> SpawnPointOrder; // per movePt

    public Transform protectPoint;

    private IGameModeEnvironment gameModeEnvironment_;
    /// <summary>
    /// Rebuilt through GameModeFactory whenever the cached object is missing or its GameModeType no
    /// longer matches GameController.targetGameMode, so every member here follows the current
    /// target mode.
    /// </summary>
    private IGameModeEnvironment GameModeEnvironment
    {
        get
        {
            var gameMode = GameController.targetGameMode;

            if (gameModeEnvironment_ == null || gameModeEnvironment_.GameModeType != gameMode)
            {
                gameModeEnvironment_ = GameModeFactory.GetEnvironment(gameMode);
            }
            return gameModeEnvironment_;
        }
    }

    private static GameEnvironment instance_;
    public static Enums.Round RoundId
    {
        get
        {
            // Reading RoundId has a side effect: with no level selected (-1), it writes
            // defaultLevelToUseIfNotFound into PlayingData. This relies on Instance finding a
            // GameEnvironment in the scene.
            if( PlayingData.Instance.SelectedLevelNumber == -1 )
            {
                Debug.Log( string.Format("No level selected, defaulting to level {0}...", Instance.defaultLevelToUseIfNotFound) );
                PlayingData.Instance.SelectedLevelNumber = Instance.defaultLevelToUseIfNotFound;
            }

            // The enum is looked up by the prefix plus the level number, e.g. level 3 gives
            // "level3".
            return Enums.RoundEnumFromString(LEVEL_DESIGN_RES_PREFIX + PlayingData.Instance.SelectedLevelNumber);
        }
    }

    public int defaultLevelToUseIfNotFound;

    private List<int> spawnsPerMovePoint;
    private const string LEVEL_DESIGN_RES_PREFIX = "level";
    private int _currentMovePtNumber;
    public int currentMapMovePtNumber
    {
        get { return _currentMovePtNumber; }
        set { _currentMovePtNumber = value; }
    }

    /// <summary>
    /// Enemy Difficulty
    /// </summary>
    public float DifficultyMultiplier
    {
        get { return GameModeEnvironment.DifficultyMultiplier; }
        set { GameModeEnvironment.DifficultyMultiplier = value; }
    }


    public static GameEnvironment Instance {
        get {
            if( instance_ == null ) {
                instance_ = FindObjectOfType<GameEnvironment>();
                if( instance_ == null ) {
                    Debug.Log( "Environment not found! Did you start from a map scene? You cannot start from the game.unity scene!" );
                }
            }
            return instance_;
        }
    }

    public LevelDesign LevelDesign {
        get { return GameModeEnvironment.LevelDesign; }
    }

    void OnDestroy()
    {
        gameModeEnvironment_ = null;
    }

    void Awake()
    {
        spawnsPerMovePoint = new List<int>();
        SpawnTimers = new List<float>();
        allowedEnemiesId = new List<int>();
        SpawnPointOrder = new List<int>();

        GameModeEnvironment.Init();


    }

    public void Reset()
    {
        GameModeEnvironment.Reset();
        currentMapMovePtNumber = GameModeEnvironment.GetStartingMovePtNumber();
    }

    public Transform[] GetMovePoints()
    {
        return LevelDesign.GetMovePts();
    }

    public Transform GetCurrentMovePoint()
    {
        return LevelDesign.GetMovePt(currentMapMovePtNumber);
    }

    public float GetSpawnTimerForThisPoint()
    {
        return SpawnTimers[currentMapMovePtNumber];
    }

    public Transform GetEnemySpawnPoint(int moveGrpNumber, int spawnNumber)
    {
        return LevelDesign.GetSpawnPt(moveGrpNumber, spawnNumber);
    }

    public Transform GetRandomEnemySpawnPoint()
    {
        Debug.LogError("GameEnvironment::GetRandomEnemySpawnPoint -> Old function no longer working, needs updating");
        return null;
    }

    public Transform GetRandomEnemySpawnPointInGrp()
    {
        var CurrentSpawnPoints = LevelDesign.GetSpawnPts(currentMapMovePtNumber);
        // The int overload of Random.Range excludes its maximum, so the index runs from 0 to Count
        // - 1; with an empty spawn list, the indexer throws.
        var randomIndex = UnityEngine.Random.Range(0, CurrentSpawnPoints.Count);
        return CurrentSpawnPoints[randomIndex];
    }
}
