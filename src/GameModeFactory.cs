/// <summary>
/// Maps a game mode to its installer or its environment, creating a new object on every call.
/// ADVENTURE, ARCADE and ENDLESS each have a matching pair.
/// </summary>
public static class GameModeFactory
{
    public static IGameModeInstaller GetInstaller(GameController.GameMode gameMode)
    {
        switch (gameMode)
        {
            case GameController.GameMode.ADVENTURE:
                return new AdventureModeInstaller();
            case GameController.GameMode.ARCADE:
                return new ArcadeModeInstaller();
            case GameController.GameMode.ENDLESS:
                return new EndlessModeInstaller();
            // Any other value logs an error and returns null, so a caller has to check the result
            // before using it.
            default:
                UnityEngine.Debug.LogError(string.Format("GameStarter::StartGame() -> You have not implemented GameMode {0} yet.", GameController.targetGameMode.ToString()));
                return null;
        }
    }

    public static IGameModeEnvironment GetEnvironment(GameController.GameMode gameMode)
    {
        switch (gameMode)
        {
            case GameController.GameMode.ADVENTURE:
                return new AdventureModeEnvironment();
            case GameController.GameMode.ARCADE:
                return new ArcadeModeEnvironment();
            case GameController.GameMode.ENDLESS:
                return new EndlessModeEnvironment();
            // Same fallback as GetInstaller: an error is logged and null is returned.
            default:
                UnityEngine.Debug.LogError(string.Format("GameStarter::StartGame() -> You have not implemented GameMode {0} yet.", GameController.targetGameMode.ToString()));
                return null;
        }
    }
}
