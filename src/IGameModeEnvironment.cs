using UnityEngine;

/// <summary>
/// Interface to get the setting for the current game mode.
/// </summary>
public interface IGameModeEnvironment
{
	void Init();
	void Reset();

	LevelDesign LevelDesign { get; }
	GameController.GameMode GameModeType { get; }
    GameDataEditor.GDERoundData RoundData { get; }
    bool HasRoundData { get; }
    GameDataEditor.Enums.Round RoundId { get; }
	int GetStartingMovePtNumber();
	
	/// <summary>
	/// ZombieController multiplies this by 1.05 after each endless pass.
	/// </summary>
	float DifficultyMultiplier { get; set; }
}
