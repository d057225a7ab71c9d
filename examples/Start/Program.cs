// The start: plays the game from its main menu through one round on the stand-in engine, as a player would.
// usage: dotnet run --project examples/Start -- [arcade|endless|adventure] [level | CITY_RUIN|HOSPITAL|CRASH_SITE] [max-seconds]
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    static bool pressedNext;
    static float nextStatus;
    static string shown;
    static GameController.GameState lastState;
    static int kills, headshots;

    public static void Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0].ToLower() : "arcade";
        string where = args.Length > 1 ? args[1] : mode == "endless" ? "CITY_RUIN" : "1";
        float seconds = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 300f;

        EngineHost.Reset();
        Boot();
        Begin(mode, where);
        Console.WriteLine(Play(seconds) ? "[start] back in the main menu" : "[start] time limit reached");
        Console.WriteLine($"[start] round {lastState}, kills {kills}, headshots {headshots} | coins {PlayingData.Instance.coins}, diamonds {PlayingData.Instance.diamonds}, " +
            $"unlocked level {GameData.Instance.unlockedlevel}, selected level {PlayingData.Instance.SelectedLevelNumber}");
    }

    /// <summary>Registers the scenes, loads the first scene, then the main menu, and accepts the beta message at the first start.</summary>
    public static void Boot()
    {
        Scenes.Register();
        SceneManager.LoadScene("Boot");
        EngineHost.Step();
        EngineHost.Run(1f, () => Warmup.isWarmupDone);
        SceneManager.LoadScene("MainMenu");
        EngineHost.Step();
        EngineHost.Step();
        Console.WriteLine($"[start] main menu up: coins {PlayingData.Instance.coins}, diamonds {PlayingData.Instance.diamonds}, unlocked level {GameData.Instance.unlockedlevel}");
        if (GameObject.Find("betaMsgPanel") != null)
        {
            Console.WriteLine("[start] first start: accepting the beta message");
            Click("AcceptButton");
        }
    }

    /// <summary>Picks the mode with the menu's button, the level (arcade) or area (endless), and starts the game.</summary>
    public static void Begin(string mode, string where)
    {
        Click(char.ToUpper(mode[0]) + mode.Substring(1) + "Button");
        if (mode == "arcade")
        {
            PlayingData.Instance.SelectedLevelNumber = int.Parse(where);
        }
        else if (mode == "endless")
        {
            Click(where);
        }
        Console.WriteLine($"[start] {GameController.targetGameMode} chosen (level {PlayingData.Instance.SelectedLevelNumber}, area {PlayingData.Instance.worldMapSelectedArea}), starting the game");
        GameStarter.StartGame();
    }

    /// <summary>
    /// Runs frames for at most the given seconds, playing: holds shoot, buys ammo when the panel asks, and at game over
    /// goes on (next round after a win, the menu after a defeat). True once back in the main menu, or when until holds.
    /// </summary>
    public static bool Play(float seconds, Func<bool> until = null)
    {
        pressedNext = false;
        nextStatus = 0f;
        for (float t = 0f; t < seconds; t += EngineHost.FrameTime)
        {
            if (until != null && until())
            {
                return true;
            }
            GameController gc = GameController.Instance;
            if (gc != null)
            {
                Act(gc, t);
            }
            else if (pressedNext && !LoadingManager.isLoading)
            {
                return true;
            }
            EngineHost.Step();
        }
        return until != null && until();
    }

    static void Act(GameController gc, float t)
    {
        lastState = gc.State;
        kills = gc.killedcounter;
        headshots = gc.headshotcounter;
        if (!gc.IsGameOver)
        {
            WeaponController.Instance.ShootButtonDown();
        }
        if (GameObject.Find("buyAmmoPanel") != null)
        {
            Click("BuyBulletsButton");
            Click("CloseAmmoPanelButton");
        }
        if (GameObject.Find("LaterButton") != null)
        {
            Console.WriteLine("[start] rating prompt shown: closing it");
            Click("LaterButton");
        }
        if (GameObject.Find("gameOverPanel") != null && !pressedNext)
        {
            pressedNext = true;
            if (gc.State == GameController.GameState.VICTORY)
            {
                gc.RateThenNextRound();
            }
            else
            {
                gc.RateThenReturnToMenu();
            }
        }
        Status(gc, t);
    }

    /// <summary>A line of the game's state when it changes (at most each half second) and every 5 s.</summary>
    static void Status(GameController gc, float t)
    {
        Enemy[] enemies = GameWorld.Enemies.Select(e => e.GetComponent<Enemy>()).ToArray();
        int Count(Enemy.AiState s) => enemies.Count(e => e.GetCurrentState() == s);
        string key = $"{gc.State} enemies {enemies.Length}: {Count(Enemy.AiState.Moving)} chasing, {Count(Enemy.AiState.Attacking)} attacking, " +
            $"{Count(Enemy.AiState.Dead)} dead | kills {gc.killedcounter}";
        if (GameObject.Find("missionComplete") != null) key += " | MISSION COMPLETE";
        if (Object.FindObjectOfType<ZombieController>().IsEndOfSpawnSequence()) key += " | sequence ended";
        if (Time.timeSinceLevelLoad <= 0f || (key == shown || t < nextStatus - 4.5f) && t < nextStatus)
        {
            return;
        }
        shown = key;
        nextStatus = t + 5f;
        WeaponController wc = WeaponController.Instance;
        Transform player = gc.player.transform;
        string line = $"[start {t:0.0}s] {key} | {enemies.Count(e => e.hp < e.maxhp && e.hp > 0)} wounded, headshots {gc.headshotcounter}" +
            $" | hp {gc.player.hp:0} armor {GameData.Instance.armor:0} ammo {wc.ammoInClip}/{wc.ammoInReserve} coins {PlayingData.Instance.coins}" +
            $" | {wc.stance} stance, {(GameObject.Find("moveregion") != null ? "move region" : "combat buttons")} shown, at point {GameEnvironment.Instance.currentMapMovePtNumber}" +
            $" z={player.position.z:0.0} | difficulty {GameEnvironment.Instance.DifficultyMultiplier:0.000}";
        Enemy near = enemies.Where(e => e.hp > 0).OrderBy(e => Vector3.Distance(e.transform.position, player.position)).FirstOrDefault();
        if (near != null) line += $" | nearest enemy {Vector3.Distance(near.transform.position, player.position):0.0} m";
        if (gc.protectTarget != null) line += $" | target hp {gc.protectTarget.hp:0} at z={gc.protectTarget.transform.position.z:0.0}";
        if (GameObject.Find("survivepanel") != null) line += " | countdown " + GameObject.Find("survivetimetxt").GetComponent<Text>().text;
        Console.WriteLine(line);
    }

    /// <summary>Clicks the shown button of that name.</summary>
    public static void Click(string button)
    {
        Object.FindObjectsOfType<Button>().First(b => b.name == button).onClick.Invoke();
    }
}
