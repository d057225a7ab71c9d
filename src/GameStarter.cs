/*
 * Starts a match for the mode in GameController.targetGameMode, using the installer that
 * GameModeFactory returns for it. Before loading, it checks the installer, the PlayingData and
 * GameData singletons and the installer's map name; any failure logs an error and returns without
 * loading. On success the installer loads remote resources if it needs them, then LoadingManager
 * loads the map.
 */
using UnityEngine;
using Selnetix.UnityEngine;
using GameDataEditor;

public class GameStarter : MonoBehaviour
{
    public static void StartGame()
    {
        GameController.GameMode gameMode = GameController.targetGameMode;
        IGameModeInstaller installer = GameModeFactory.GetInstaller(gameMode);
        StartGame(installer);
    }

    private static void StartGame(IGameModeInstaller gameModeInstaller)
    {
        if (gameModeInstaller == null)
        {
            Debug.LogError("gameModeInstaller is null! Game cannot start");
            return;
        }

        Debug.Log("StartGame:: Installer is " + gameModeInstaller);

        if (CheckImportantSingleton() == false)
        {
            Debug.LogError("Unable to continue with StartGameArcade()");
            return;
        }

        string mapToLoad;
        // The return value says whether mapToLoad is usable.
        bool canStart = gameModeInstaller.GetMapNameToLoad(out mapToLoad);
        if (!canStart)
        {
            Debug.LogError("Invalid Map, unable to StartGame()");
            return;
        }

        gameModeInstaller.LoadRemoteResourcesIfNeeded();

        LoadingManager.Instance.DoLoad(mapToLoad, false, 0.0f, 0.5f, false, true);
    }

    static bool CheckImportantSingleton()
    {
        PlayingData playingData = PlayingData.Instance;
        GameData gameData = GameData.Instance;
        // Both singletons are checked before returning, so the log names each one that is missing.
        bool allValid = true;

        if (playingData == null)
        {
            Debug.LogError("EquipUI::StartGame() -> PlayingData.Instance is null!");
            allValid = false;
        }
        if (gameData == null)
        {
            Debug.LogError("EquipUI::StartGame() -> GameData.Instance is null!");
            allValid = false;
        }

        return allValid;
    }
}
