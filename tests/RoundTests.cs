/*
 * Plays whole rounds from the main menu in each mode and checks the outcome, the pay, the
 * difficulty and what the menu shows afterwards. Start boots the program, begins the chosen mode
 * and waits until the round's controller exists and level time has advanced. The tests then
 * advance time with Program.Play or EngineHost.Run under a time limit and an optional condition,
 * asserting the result. GameOverShown finds the game-over panel only while it is active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rounds started from the main menu and played through the start's scenes and player (examples/Start).
    /// </summary>
    public class RoundTests : World
    {
        static GameController Game => GameController.Instance;

        static bool GameOverShown() => GameObject.Find("gameOverPanel") != null;

        static void Start(string mode, string where)
        {
            Program.Boot();
            Program.Begin(mode, where);
            EngineHost.Run(2f, () => Game != null && Time.timeSinceLevelLoad > 0f);
        }

        [Fact]
        public void ArcadeRoundIsWonPaysItsCoinsAndTheMenuSelectsTheNextLevel()
        {
            Start("arcade", "1");
            Assert.Equal("mapA", SceneManager.GetActiveScene().name);
            Assert.True(Program.Play(90, GameOverShown));
            Assert.Equal(GameController.GameState.VICTORY, Game.State);
            Assert.Equal(4, Game.killedcounter);
            // The logged total is 300 plus killedcoinscounter and hscoinscounter.
            Assert.Contains("Total coins: " + (300 + Game.killedcoinscounter + Game.hscoinscounter), EngineHost.Logs);

            // Ten more seconds bring back the menu with level select open.
            Assert.True(Program.Play(10));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("levelSelectPanel"));
            // The kills show on the achievement row.
            AchievementSinglePanelItem kills = Object.FindObjectsOfType<AchievementSinglePanelItem>().Single(r => r.achdat.Key == "achievement1");
            Assert.Equal("4/10", kills.transform.Find("progress").GetComponent<Text>().text);
            // Winning level 1 selects and unlocks level 2.
            Assert.Equal(2, PlayingData.Instance.SelectedLevelNumber);
            Assert.Equal(2, GameData.Instance.unlockedlevel);
            AssertNoExceptions();

            // The coins are kept for the next start.
            int coins = PlayingData.Instance.coins;
            // After a reset and a fresh boot, the coins read back unchanged from saved data.
            EngineHost.Reset();
            Program.Boot();
            Assert.Equal(coins, PlayingData.Instance.coins);
        }

        [Fact]
        public void AWonLevel5AsksForARatingOnceThenGoesOnToTheMenu()
        {
            Start("arcade", "5");
            Assert.True(Program.Play(120, GameOverShown));
            Assert.Equal(GameController.GameState.VICTORY, Game.State);
            // RateThenNextRound opens the rating window and holds the round: a second later the
            // scene is still mapC.
            Game.RateThenNextRound();
            RatingPanel rating = RatingPanel.Instance;
            Assert.True(rating.window.activeSelf);
            EngineHost.Run(1f);
            Assert.Equal("mapC", SceneManager.GetActiveScene().name);

            Program.Click("LaterButton");
            bool again = false;
            // After Later, a second call runs the callback at once without opening the window, so
            // the request is made once.
            rating.Level5CompleteShowIfNeeded(() => again = true);
            Assert.True(again && !rating.window.activeSelf);
            Assert.True(EngineHost.Run(5f, () => SceneManager.GetActiveScene().name == "MainMenu" && !LoadingManager.isLoading));
            AssertNoExceptions();
        }

        [Fact]
        public void EndlessRepeatsTheSequenceRaisingDifficultyUntilThePlayerDies()
        {
            Start("endless", "CITY_RUIN");
            Assert.Equal("mapA", SceneManager.GetActiveScene().name);
            // The multiplier passes 1.1 only after a second step: 1.05, then 1.05 × 1.05 = 1.1025.
            Assert.True(Program.Play(60, () => GameEnvironment.Instance.DifficultyMultiplier > 1.1f));
            Assert.Contains("Endless mode, difficulty has increased! -> 1.05", EngineHost.Logs);
            Assert.Equal(1.05f * 1.05f, GameEnvironment.Instance.DifficultyMultiplier, 4);
            // Enemies spawned after the rise carry the multiplier, so their maxhp is the base
            // times 1.1025.
            Assert.True(Program.Play(10, () => GameWorld.Enemies.Any(e => e.GetComponent<Enemy>().difficultyMult > 1.1f)));
            Enemy later = GameWorld.Enemies.Select(e => e.GetComponent<Enemy>()).First(e => e.difficultyMult > 1.1f);
            Assert.Equal(later.enemydata.maxhp * 1.05f * 1.05f, later.maxhp, 2);
            Assert.Equal(GameController.GameState.PLAYING, Game.State);

            // 1000 damage ends the round in defeat, and the level label then reads ENDLESS.
            Game.player.Damage(1000f);
            Assert.True(EngineHost.Run(10, GameOverShown));
            Assert.Equal(GameController.GameState.DEFEATED, Game.State);
            Assert.Equal("ENDLESS", GameObject.Find("levelnum").GetComponent<Text>().text);
            AssertNoExceptions();
        }

        [Fact]
        public void AdventureRecordsMovesWithoutMovingThePlayerAndAWinPays2000More()
        {
            Start("adventure", "");
            Assert.Equal(WeaponController.STANCE.MOVEMENT, WeaponController.Instance.stance);
            // Reaching move point 2 leaves the player's transform at the origin; the movement
            // group and move region are shown and the combat group isn't.
            Assert.True(Program.Play(30, () => GameEnvironment.Instance.currentMapMovePtNumber == 2));
            Assert.NotNull(GameObject.Find("movementStanceGrp"));
            Assert.NotNull(GameObject.Find("moveregion"));
            Assert.Null(GameObject.Find("combatStanceGrp"));
            Assert.Equal(Vector3.zero, Game.player.transform.position);
            // Adventure also logs the 1.05 difficulty step.
            Assert.True(Program.Play(30, () => EngineHost.Logs.Contains("Endless mode, difficulty has increased! -> 1.05")));

            int coins = PlayingData.Instance.coins;
            Game.WinImmediately();
            Assert.True(EngineHost.Run(5, GameOverShown));
            // The win pays 2000 plus both counters.
            Assert.Equal(coins + 2000 + Game.killedcoinscounter + Game.hscoinscounter, PlayingData.Instance.coins);
            AssertNoExceptions();
        }

        [Fact]
        public void SurvivalRoundCountsDownFrom120AndIsWonAtZero()
        {
            Start("arcade", "3");
            Assert.True(Program.Play(2, () => Time.timeSinceLevelLoad > 1.5f));
            // After 1.5 s of the 120, the label reads 01:58 (118.5 s left).
            Assert.Equal("01:58", GameObject.Find("survivetimetxt").GetComponent<Text>().text);
            // The round's DifficultyMultiplier (1.1) scales the enemies' hp.
            Assert.True(Program.Play(5, () => GameWorld.EnemiesCount > 0));
            Enemy first = GameWorld.Enemies.First().GetComponent<Enemy>();
            Assert.Equal(first.enemydata.maxhp * 1.1f, first.maxhp, 2);
            Assert.True(Program.Play(130, GameOverShown));
            Assert.Equal(GameController.GameState.VICTORY, Game.State);
            // The win comes when the timer reaches 0 after at least 120 s, while the spawn
            // sequence is unfinished, so the timer decides the round, not clearing the enemies.
            Assert.Equal(0f, Game.survivaltimer);
            Assert.True(Time.timeSinceLevelLoad >= 120f);
            Assert.False(Object.FindObjectOfType<ZombieController>().IsEndOfSpawnSequence());
            AssertNoExceptions();
        }

        [Fact]
        public void ProtectTargetIsHitInsteadOfThePlayerAndItsDeathLosesTheRound()
        {
            Start("arcade", "2");
            // No shooting: the enemies reach the target.
            Assert.True(EngineHost.Run(30, () => Game.protectTarget.hp < Game.protectTarget.maxhp));
            ProtectObject target = Game.protectTarget;
            // The target stands at the map's protect point.
            Assert.Equal(GameEnvironment.Instance.protectPoint.position, target.transform.position);
            Assert.True(EngineHost.Run(60, GameOverShown));
            Assert.Equal(0f, target.hp);
            // Enemies hit only the target: the player keeps full hp, and the target's 0 hp loses
            // the round.
            Assert.Equal(Game.player.maxhp, Game.player.hp);
            Assert.Equal(GameController.GameState.DEFEATED, Game.State);
            AssertNoExceptions();
        }
    }
}
