/*
 * Plays rounds through the calls the HUD buttons and panels make, and checks ammo, damage, coins,
 * skills and panels against numbers worked out from the PlayerPrefs each test writes first,
 * because the round reads them when it starts. A test builds a round with Round, steps game time
 * through EngineHost and asserts on the controllers' fields and on which named objects are active.
 * The constructor points the engine Random's private static source at a Fixed draw of 0.5, Roll
 * swaps it during a test, and Dispose puts a fresh System.Random back before the base cleanup.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the player does during a round, through the calls the HUD's buttons and the panels make.
    /// </summary>
    public class CombatTests : World
    {
        /// <summary>A random source whose every draw is the same fraction, so crits and picks are known.</summary>
        class Fixed : System.Random
        {
            /// <summary>
            /// The fraction every draw returns.
            /// </summary>
            readonly double v;
            public Fixed(double v) { this.v = v; }
            public override double NextDouble() => v;
            /// <summary>
            /// With v below 1 the result stays under max. For example v = 0.5 and Next(0, 3) give 0
            /// + (int)1.5 = 1, the reward roll that the game-over test expects.
            /// </summary>
            public override int Next(int min, int max) => min + (int)(v * (max - min));
        }

        /// <summary>
        /// UnityEngine.Random's private static rng field. It is static, so SetValue takes a null
        /// target and the change reaches every roll the game makes afterwards.
        /// </summary>
        static readonly FieldInfo rng = typeof(Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Can be called after the round has started, as the crit test does to move the roll
        /// between shots.
        /// </summary>
        static void Roll(double v) => rng.SetValue(null, new Fixed(v));

        /// <summary>Rolls of 0.5: no crits below that chance, and the same picks every run.</summary>
        public CombatTests() => Roll(0.5);

        /// <summary>
        /// The source is static and outlives the test, so the fixed rolls are replaced before the
        /// base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            rng.SetValue(null, new System.Random());
            base.Dispose();
        }

        /// <summary>A round as the start builds it: boot, the menu's arcade button, the level, then frames until it plays.</summary>
        static GameController Round()
        {
            Program.Boot();
            Program.Begin("arcade", "1");
            // Run returns whether the condition held within the 5 s limit, so Assert.True fails
            // the test when the round never finishes loading.
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != null && !LoadingManager.isLoading));
            return GameController.Instance;
        }

        /// <summary>Frames until a spawned enemy lives and the player, standing, aims at it.</summary>
        static Enemy Target()
        {
            // Waits up to 10 s for a living enemy and a player who is neither moving nor switching
            // weapons. One more frame passes before the first living enemy is taken.
            Assert.True(EngineHost.Run(10f, () => GameWorld.Enemies.Any(e => e.GetComponent<Enemy>().hp > 0) && !GameController.Instance.player.IsMoving() && !GameController.Instance.player.IsSwitchingWeapon()));
            EngineHost.Step();
            return GameWorld.Enemies.Select(e => e.GetComponent<Enemy>()).First(e => e.hp > 0);
        }

        static void SavedAmmo(int clip, int reserve)
        {
            // Weapon1's saved clip and reserve. These must be set before Round or Arm, since the
            // tests expect them to be read when the weapon is loaded.
            PlayerPrefs.SetInt("weapon1_ammoinclip", clip);
            PlayerPrefs.SetInt("weapon1_ammoinreserve", reserve);
        }

        /// <summary>The game's F3 cheat: 9999 hp, so the enemies' hits do not end the round.</summary>
        static void Cheat()
        {
            // The key is held for one frame and released for the next, so the game sees a single
            // press.
            EngineHost.SetKey(KeyCode.F3, true);
            EngineHost.Step();
            EngineHost.SetKey(KeyCode.F3, false);
            EngineHost.Step();
        }

        /// <summary>How often AchievementTracker heard the event it counts under this achievement.</summary>
        static int Heard(string achievement) => PlayerPrefs.GetInt("achievement_curramt_" + achievement);

        /// <summary>
        /// GameObject.Find returns only active objects, so a non-null result means the panel or
        /// widget is showing and null means it is hidden.
        /// </summary>
        static GameObject Shown(string name) => GameObject.Find(name);

        /// <summary>
        /// Invokes onClick directly, whether or not the button is interactable. First throws when
        /// no button has that name.
        /// </summary>
        static void Click(string button) => Object.FindObjectsOfType<Button>().First(b => b.name == button).onClick.Invoke();

        static string TextOf(string name) => Shown(name).GetComponent<Text>().text;

        /// <summary>Frames until the revive panel is up after hp reached 0.</summary>
        static void Die(GameController gc)
        {
            // The death is not handled on this line. The panel appears in a later frame, so it is
            // waited for.
            gc.player.hp = 0;
            Assert.True(EngineHost.Run(1f, () => Shown("watchVideoPreventDeathPanel") != null));
        }

        static void Shot(WeaponController wc)
        {
            // Press, one frame so the shot fires, then release, so holding cannot fire a second
            // shot after the cooldown.
            wc.ShootButtonDown();
            EngineHost.Step();
            wc.ShootButtonUp();
        }

        /// <summary>The data singletons, a controller without a round, and the weapon controller holding the pistol.</summary>
        static WeaponController Arm()
        {
            // GameData and PlayingData are created before the controllers that read them.
            // GameController is present but no round runs.
            new GameObject("GameData").AddComponent<GameData>();
            new GameObject("PlayingData").AddComponent<PlayingData>();
            new GameObject("GameController").AddComponent<GameController>();
            WeaponController wc = new GameObject("WeaponController").AddComponent<WeaponController>();
            // Assigning currentWeapon is what loads the weapon's saved ammo and clip size, as
            // ReloadAndBuyArithmetic checks.
            wc.currentWeapon = GameData.Instance.GetWeaponData("weapon1");
            return wc;
        }

        [Fact]
        public void ShootingSpendsOneRoundPerShotAndHitsTheAimedHead()
        {
            SavedAmmo(12, 0);
            PlayerPrefs.SetInt("weapon1_upgradelevel", 3); // 35 + 2*3 = 41 damage, cooldown 0.25 - 2*0.01 = 0.23 s
            GameController gc = Round();
            WeaponController wc = WeaponController.Instance;
            Enemy enemy = Target();
            float hp = enemy.hp;
            // With two projectiles one shot lands two 41-damage headshots: hp falls by 82, the
            // headshot counter by 2, its coins by 2 × 5 = 10, and achievement15 is heard twice.
            gc.player.guncontroller.playerWeapons.CurrentWeaponBehaviorComponent.projectilePerShot = 2;

            Shot(wc);
            Assert.Equal(11, wc.ammoInClip);
            Assert.Equal(hp - 82, enemy.hp);
            Assert.Equal((2, 10), (gc.headshotcounter, gc.hscoinscounter));
            Assert.Equal(2, Heard("achievement15"));
            // Right after the shot the timer holds the upgraded cooldown of 0.23 s.
            Assert.Equal(0.23f, gc.player.shootTimer, 3);

            // held down, the next shot waits for the cooldown
            wc.ShootButtonDown();
            // 0.2 s is under the 0.23 s cooldown, so the clip is still 11. By 0.3 s a second shot
            // has fired and the clip is 10.
            EngineHost.Run(0.2f);
            Assert.Equal(11, wc.ammoInClip);
            EngineHost.Run(0.1f);
            Assert.Equal(10, wc.ammoInClip);
            AssertNoExceptions();
        }

        [Fact]
        public void EmptyClipReloadsFromReserveThenBuysOrAsks()
        {
            // 12 in the clip and 13 in reserve: one reload of 12 leaves 1 in reserve.
            SavedAmmo(12, 13);
            GameController gc = Round();
            Cheat();
            WeaponController wc = WeaponController.Instance;
            wc.ShootButtonDown();
            // Holding shoot empties all 12 rounds, and the reload starts once the clip is at 0.
            Assert.True(EngineHost.Run(10f, () => gc.player.IsReloading()));
            Assert.Equal(0, wc.ammoInClip);
            wc.ShootButtonUp();
            EngineHost.Run(1.4f);
            // 1.4 s into the reload nothing has moved. By 1.6 s the clip is full again, 13 − 12 =
            // 1 left in reserve, and the new counts are saved and shown as clip/reserve.
            Assert.Equal((0, 13), (wc.ammoInClip, wc.ammoInReserve));
            EngineHost.Run(0.2f);
            Assert.Equal((12, 1), (wc.ammoInClip, wc.ammoInReserve));
            Assert.Equal((12, 1), (PlayerPrefs.GetInt("weapon1_ammoinclip"), PlayerPrefs.GetInt("weapon1_ammoinreserve")));
            Assert.Equal("12/1", TextOf("ammotxt"));

            // the last round, then nothing left: the buy ammo panel opens and freezes the game
            wc.ShootButtonDown();
            // Holding shoot again fires the single reloaded round, and then neither clip nor
            // reserve is left.
            Assert.True(EngineHost.Run(10f, () => Shown("buyAmmoPanel") != null));
            Assert.Equal((0, 0, 0f), (wc.ammoInClip, wc.ammoInReserve, Time.timeScale));

            // with auto-buy on, a clip's worth is bought with coins (2 each) and reloaded
            wc.ShootButtonUp();
            // The panel is hidden by hand so play resumes. The auto-buy reload then spends 12 × 2
            // = 24 coins and loads the bought bullets straight into the clip, so the reserve stays
            // 0.
            Shown("buyAmmoPanel").SetActive(false);
            PlayerPrefs.SetInt("autobuybullet", 1);
            int coins = PlayingData.Instance.coins;
            EngineHost.Run(2f);
            Assert.Equal((12, 0, coins - 24), (wc.ammoInClip, wc.ammoInReserve, PlayingData.Instance.coins));
            AssertNoExceptions();
        }

        [Fact]
        public void SwitchScopeQuickAimAndMelee()
        {
            // Slot weapons are saved by key. The rifle's saved clip of 30 is what the switch is
            // expected to load.
            PlayerPrefs.SetString("weapon1", "weapon1");
            PlayerPrefs.SetString("weapon2", "weapon2");
            PlayerPrefs.SetInt("weapon2_ammoinclip", 30);
            GameController gc = Round();
            Cheat();
            WeaponController wc = WeaponController.Instance;
            EngineHost.Run(0.5f);

            // the pistol's zoom shows the zoomed crosshair, quick aim the crosshair
            wc.ScopeButton();
            // With the pistol's zoom the plain crosshair gives way to the zoomed one, and no scope
            // overlay appears.
            EngineHost.Step();
            Assert.Equal((false, true), (Shown("scopebg") != null, Shown("crosshairZoomed") != null));
            // The first press turns the scope off again, so quick aim is checked on its own.
            wc.ScopeButton();
            wc.QuickAimButton();
            EngineHost.Step();
            Assert.Equal((true, false), (Shown("crosshair") != null, Shown("crosshairZoomed") != null));
            wc.QuickAimButton();

            wc.ChangeWeaponButton();
            // One switch swaps current and secondary, loads the rifle's 30 rounds, its damage of
            // 50 and cooldown of 0.12 s, and saves slot 2 as the last active slot.
            Assert.Equal(("weapon2", "weapon1", 30), (wc.currentWeapon.Key, wc.secondaryWeapon.Key, wc.ammoInClip));
            Assert.Equal("rifle(Clone)", gc.player.guncontroller.playerWeapons.CurrentWeaponBehaviorComponent.name);
            Assert.Equal((50f, 0.12f), (gc.player.bulletdamage, gc.player.shootCooldownTime));
            Assert.Equal(2, PlayerPrefs.GetInt("lastactiveweaponslot"));
            // the rifle's scope shows the scope overlay
            EngineHost.Run(0.6f);
            wc.ScopeButton();
            EngineHost.Step();
            Assert.Equal((true, false), (Shown("scopebg") != null, Shown("crosshair") != null));

            // a swing hits the enemy within reach while the button is held
            Enemy enemy = Target();
            // An enemy in its Attacking state is taken as one within melee reach.
            Assert.True(EngineHost.Run(10f, () => enemy.GetCurrentState() == Enemy.AiState.Attacking));
            float hp = enemy.hp;
            wc.MeleeButtonDown();
            // The hit lands in the first frame of the swing and takes 50 hp. The swing ends in the
            // frame after the button is released.
            EngineHost.Step();
            Assert.True(gc.player.IsSwingingMeleeWeapon());
            Assert.Equal(hp - 50, enemy.hp);
            wc.MeleeButtonUp();
            EngineHost.Step();
            Assert.False(gc.player.IsSwingingMeleeWeapon());

            // the next round starts with the rifle
            gc.RateThenReloadRound();
            // The reload makes a new controller, so the wait is for Instance to change. The rifle
            // comes first because slot 2 was saved as the last active slot.
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != gc && !LoadingManager.isLoading));
            Assert.Equal(("weapon2", "weapon1"), (WeaponController.Instance.currentWeapon.Key, WeaponController.Instance.secondaryWeapon.Key));
            AssertNoExceptions();
        }

        [Fact]
        public void GrenadeExplodesAfterItsFuseOrOnALiveEnemy()
        {
            GameController gc = Round();
            Cheat();
            WeaponController wc = WeaponController.Instance;
            wc.GrenadeButton();
            Grenade grenade = Object.FindObjectOfType<Grenade>();
            // The throw takes the count from 3 to 2 and counts achievement2 once.
            Assert.Equal((2, 1), (GameData.Instance.grenades, Heard("achievement2")));
            // The fuse is about 2 s: the grenade is still active at 1.9 s and gone by 2.1 s.
            EngineHost.Run(1.9f);
            Assert.True(grenade.gameObject.activeSelf);
            EngineHost.Run(0.2f);
            Assert.False(grenade.gameObject.activeSelf);

            Enemy enemy = Target();
            float hp = enemy.hp;
            EngineHost.Run(0.5f);
            wc.GrenadeButton();
            // Assert.Same checks that the first grenade object is reused for the second throw
            // rather than a new one being made.
            Assert.Same(grenade, Object.FindObjectOfType<Grenade>());
            // Near a living enemy it goes off within 1.5 s and deals 150, with hp not going below
            // 0.
            Assert.True(EngineHost.Run(1.5f, () => !grenade.gameObject.activeSelf));
            Assert.Equal(System.Math.Max(0, hp - 150), enemy.hp);

            // with auto-buy on, throwing the last grenade buys the next for 100 coins
            PlayerPrefs.SetInt("autobuygrenade", 1);
            // One grenade is left here (3 → 2 → 1). Throwing it leaves 0, the auto-buy adds one,
            // and the count is back to 1.
            int coins = PlayingData.Instance.coins;
            EngineHost.Run(0.5f);
            wc.GrenadeButton();
            Assert.Equal((1, coins - 100), (GameData.Instance.grenades, PlayingData.Instance.coins));
            AssertNoExceptions();
        }

        [Fact]
        public void MedkitHealsUpToMaxHp()
        {
            GameController gc = Round();
            // Each medkit heals 50, capped at the 100 maximum: 30 → 80, then 80 → 100 rather than
            // 130.
            gc.player.hp = 30;
            gc.MedkitButton();
            Assert.Equal((80f, 2), (gc.player.hp, GameData.Instance.medkits));
            gc.MedkitButton();
            Assert.Equal((100f, 1), (gc.player.hp, GameData.Instance.medkits));
            Assert.NotNull(Shown("healFlash"));
            // At full hp the third press spends nothing and is not counted, so achievement4 stays
            // at 2.
            gc.MedkitButton();
            Assert.Equal(1, GameData.Instance.medkits);
            Assert.Equal(2, Heard("achievement4"));
        }

        [Fact]
        public void UltimateChargesFromKillsAndBulletTimeSlowsEnemies()
        {
            PlayerPrefs.SetString("activeskill", "activeskill2");
            SavedAmmo(12, 24);
            GameController gc = Round();
            Cheat();
            Target();
            WeaponController.Instance.ShootButtonDown();
            Assert.True(EngineHost.Run(5f, () => gc.killedcounter == 1));
            WeaponController.Instance.ShootButtonUp();
            // One kill adds 5 charge out of a maximum of 100.
            Assert.Equal((5f, 100f), (gc.ultimateChargeValue, gc.ultimateChargeMaxValue));

            gc.UltimateButton();
            // The button starts bullet time with only 5 of 100 charged, resets the charge to 0 and
            // runs an 8 s timer.
            Assert.Equal((0f, 8f, 1), (gc.ultimateChargeValue, gc.ultimateTimer, Heard("achievement5")));
            Assert.NotNull(Shown("activeskillbg"));
            Enemy enemy = Target();
            EngineHost.Step();
            Animator anim = enemy.GetComponentInChildren<Animator>();
            // Slowed enemies attack and run at 0.4 and walk at 0.8.
            Assert.Equal((0.4f, 0.4f, 0.8f), (anim.GetFloat("ATTACK_SPEED_MULTIPLIER"), anim.GetFloat("RUN_SPEED_MULTIPLIER"), anim.GetFloat("WALK_SPEED_MULTIPLIER")));
            // Charge granted while the skill runs is dropped.
            gc.GrantUltCharge(5f);
            Assert.Equal(0f, gc.ultimateChargeValue);

            // After the 8 s the timer is 0, the overlay is gone and the attack speed is back to 1.
            EngineHost.Run(8f);
            Assert.Equal(0f, gc.ultimateTimer);
            Assert.Null(Shown("activeskillbg"));
            Assert.Equal(1f, anim.GetFloat("ATTACK_SPEED_MULTIPLIER"));
            // the enemy walks and runs at its own speeds again
            Assert.Equal((enemy.enemydata.runspeedmult, enemy.enemydata.walkspeedmult), (anim.GetFloat("RUN_SPEED_MULTIPLIER"), anim.GetFloat("WALK_SPEED_MULTIPLIER")));
            AssertNoExceptions();
        }

        [Fact]
        public void PassivesAreSpentAtRoundStartAndLastOneRound()
        {
            PlayerPrefs.SetString("passiveskill1", "passiveskill4");
            PlayerPrefs.SetString("passiveskill3", "passiveskill4");
            // Three passiveskill4 are held and two slots use it, leaving 3 − 2 = 1. Both slots are
            // emptied once spent.
            PlayerPrefs.SetInt("passiveskill4_available", 3);
            SavedAmmo(12, 30);
            GameController gc = Round();
            WeaponController wc = WeaponController.Instance;
            // two slots of 0.5 each: the pistol's 12 rounds grow to 24, filled from the reserve
            Assert.Equal((24, 24, 18), (wc.clipSize, wc.ammoInClip, wc.ammoInReserve));
            Assert.Equal(1, PlayerPrefs.GetInt("passiveskill4_available"));
            Assert.Equal("", PlayerPrefs.GetString("passiveskill1") + PlayerPrefs.GetString("passiveskill3"));

            // the next round has none: back to 12, the surplus goes to the reserve
            gc.RateThenReloadRound();
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != gc && !LoadingManager.isLoading));
            // The 12 surplus rounds go back to the reserve: 18 + 12 = 30.
            Assert.Equal((12, 12, 30), (WeaponController.Instance.clipSize, WeaponController.Instance.ammoInClip, WeaponController.Instance.ammoInReserve));
            AssertNoExceptions();
        }

        [Fact]
        public void CritChanceSumsWeaponActiveSkill4AndPassive2()
        {
            PlayerPrefs.SetString("activeskill", "activeskill4");
            PlayerPrefs.SetString("passiveskill2", "passiveskill2");
            SavedAmmo(12, 0);
            GameController gc = Round();
            // Rolled at 0.6 after the round starts, a shot crits only while the summed chance is
            // above 0.6.
            Roll(0.6);
            WeaponController wc = WeaponController.Instance;
            // Level 4 is checked through the calculator alone. The shots below use the saved
            // weapon, whose share is 0.05.
            Assert.Equal(0.08f, WeaponController.CalculateCriticalChance("weapon1", 4, WeaponController.DmgCalcType.TOTAL), 4);
            Enemy enemy = Target();
            // At 1000 hp no shot kills, so each loss reads exactly.
            enemy.hp = 1000;

            Shot(wc); // 0.05 + 0.1 below the roll: 35
            Assert.Equal(965f, enemy.hp);
            gc.UltimateButton();
            // 0.3 s lets the pistol's 0.25 s cooldown pass between shots.
            EngineHost.Run(0.3f);
            Shot(wc); // + 0.5: a crit, 35 x 2
            Assert.Equal(895f, enemy.hp);
            // At 0.7 the 0.65 chance is no longer a crit: 895 − 35 = 860.
            Roll(0.7);
            EngineHost.Run(0.3f);
            Shot(wc);
            Assert.Equal(860f, enemy.hp);
            AssertNoExceptions();
        }

        [Fact]
        public void EnemyHitsTakeArmorFirstThenHpAndMoveTheHudBars()
        {
            GameController gc = Round();
            Enemy enemy = Target();
            Assert.True(EngineHost.Run(30f, () => gc.player.hp < 100));
            // a walker hits for 10: five hits empty the 50 armor, the sixth takes hp
            Assert.Equal((0f, 90f), (GameData.Instance.armor, gc.player.hp));
            // Every enemy is killed so the bars are read while hp is no longer falling.
            foreach (Enemy e in GameWorld.Enemies.Select(g => g.GetComponent<Enemy>()).ToArray())
                e.Damage(1000);
            EngineHost.Run(1.1f);
            // The bars hold fractions: 90 / 100 = 0.9 for hp and 0 for armor.
            Assert.Equal(0.9f, Shown("hpbar").GetComponent<Slider>().value, 3);
            Assert.Equal(0f, Shown("armorbar").GetComponent<Slider>().value, 3);
            AssertNoExceptions();
        }

        [Fact]
        public void DefeatOpensTheRevivePanelThenVideoDiamondsAndTheCountdown()
        {
            GameController gc = Round();
            Enemy enemy = Target();
            Die(gc);
            // The game is frozen at timeScale 0 while the revive panel counts down.
            Assert.Equal((GameController.GameState.DYING, 0f), (gc.State, Time.timeScale));
            EngineHost.Run(1f);
            // One second into the 5 s countdown the text reads 4.
            Assert.Equal("4", TextOf("continueTimertxt"));

            // a watched video revives once, with a blast that kills the enemies near by
            Click("watchvideobtn");
            EngineHost.Step();
            // The video revives at full hp, restores timeScale 1 and raises the diamond cost of
            // the next death to 2. The nearby enemy is at 0 hp.
            Assert.Equal((GameController.GameState.PLAYING, 100f, 1f, 2), (gc.State, gc.player.hp, Time.timeScale, WatchVideoPreventDeath.diaCostNow));
            Assert.Null(Shown("watchVideoPreventDeathPanel"));
            Assert.Equal(0f, enemy.hp);

            // then only diamonds: 2, then 4
            Die(gc);
            // At the second death the video button is gone. Paying 2 diamonds from 50 leaves 48
            // and doubles the cost to 4.
            EngineHost.Step();
            Assert.Null(Shown("watchvideobtn"));
            Click("paydiabtn");
            Assert.Equal((GameController.GameState.PLAYING, 48, 4), (gc.State, PlayingData.Instance.diamonds, WatchVideoPreventDeath.diaCostNow));

            // too few diamonds, and the 5 s countdown runs out: the round is lost
            PlayingData.Instance.diamonds = 3;
            // 3 diamonds are under the cost of 4, so the button is not interactable. Clicking it
            // anyway leaves the state at DYING, and after 5 s the round is DEFEATED with timeScale
            // back to 1.
            Die(gc);
            EngineHost.Step();
            Assert.False(Shown("paydiabtn").GetComponent<Button>().interactable);
            Click("paydiabtn");
            Assert.Equal(GameController.GameState.DYING, gc.State);
            EngineHost.Run(5f);
            Assert.Equal((GameController.GameState.DEFEATED, 1f), (gc.State, Time.timeScale));
            AssertNoExceptions();
        }

        [Fact]
        public void GameOverPanelPaysTheWonRoundOnceAndDoublesAfterAVideo()
        {
            SavedAmmo(12, 24);
            // Auto-buy keeps the clip filled so the held shot lasts the whole level.
            PlayerPrefs.SetInt("autobuybullet", 1);
            PlayerPrefs.SetInt("unlockedlevel", 3); // replaying a beaten level unlocks nothing more
            GameController gc = Round();
            Cheat();
            // holding shoot (buying ammo as needed) beats the level's spawn sequence
            WeaponController.Instance.ShootButtonDown();
            Assert.True(EngineHost.Run(60f, () => gc.State == GameController.GameState.VICTORY));
            WeaponController.Instance.ShootButtonUp();
            PlayerPrefs.SetInt("autobuybullet", 0);
            // The coins are noted once shooting has stopped and auto-buy is off, so only the
            // payout moves them afterwards.
            int coins = PlayingData.Instance.coins;
            Assert.True(EngineHost.Run(3f, () => Shown("gameOverPanel") != null)); // after the rank-up panel
            // The total is 300 plus 5 coins a kill and 5 a headshot. For example 10 kills and 3
            // headshots give 300 + 50 + 15 = 365.
            int total = 300 + gc.killedcoinscounter + gc.hscoinscounter;
            Assert.Equal((gc.killedcounter * 5, gc.headshotcounter * 5), (gc.killedcoinscounter, gc.hscoinscounter));
            Assert.Equal((gc.killedcounter.ToString(), gc.headshotcounter.ToString(), total.ToString()), (TextOf("killedtxt"), TextOf("headshottxt"), TextOf("totaltxt")));
            EngineHost.Run(1f);
            // It is paid once, within the second after the panel shows.
            Assert.Equal(coins + total, PlayingData.Instance.coins);
            Assert.Equal((3, 1), (GameData.Instance.unlockedlevel, PlayerPrefs.GetInt("MISSIONREWARD_1_1"))); // Random.Range(0, 3) rolled 1

            Object.FindObjectOfType<GameOverPanel>().RewardDoubleButton();
            EngineHost.Run(2f);
            // The double button pays the total again, 2 × total in all, and the text reads for
            // example "365 x 2 = 730".
            Assert.Equal(coins + 2 * total, PlayingData.Instance.coins);
            Assert.Equal(total + " x 2 = " + total * 2, TextOf("doubleRewardQtyText"));
            AssertNoExceptions();
        }

        [Fact]
        public void LossPaysOnlyTheRoundCoinsThenReloadAndMenuButtons()
        {
            SavedAmmo(12, 0);
            GameController gc = Round();
            Target();
            // With no reserve this is the round's only shot. Its one headshot is worth 5 coins.
            Shot(WeaponController.Instance);
            int coins = PlayingData.Instance.coins;
            Die(gc);
            // Declining the revive defeats the round. The loss pays just those 5 coins, unlocks no
            // level and hides the level reward text.
            Click("NoButton");
            Assert.True(EngineHost.Run(1f, () => Shown("gameOverPanel") != null));
            Assert.Equal((GameController.GameState.DEFEATED, 5), (gc.State, gc.hscoinscounter));
            Assert.Equal((coins + 5, 1), (PlayingData.Instance.coins, GameData.Instance.unlockedlevel));
            Assert.Null(Shown("lvlrewardtxt"));

            gc.RateThenReloadRound();
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != gc && !LoadingManager.isLoading));
            // The new round starts with no headshots and the diamond cost back at 1.
            Assert.Equal((0, 1), (GameController.Instance.headshotcounter, WatchVideoPreventDeath.diaCostNow));
            GameController.Instance.RateThenReturnToMenu();
            Assert.True(EngineHost.Run(3f, () => Shown("mainMenuPanel") != null));
            AssertNoExceptions();
        }

        [Fact]
        public void ReloadAndBuyArithmetic()
        {
            // pistol: clip 12, 2 coins a bullet; a saved clip over the clip size is trimmed into the reserve
            PlayerPrefs.SetInt("weapon1_ammoinclip", 20);
            PlayerPrefs.SetInt("weapon1_ammoinreserve", 5);
            WeaponController wc = Arm();
            // The saved 20 is over the clip of 12, so 8 move into the reserve: 5 + 8 = 13.
            Assert.Equal((12, 13), (wc.ammoInClip, wc.ammoInReserve));

            wc.ammoInClip = 3;
            // 12 − 3 = 9 rounds are needed to fill the clip.
            Assert.Equal(9, wc.GetNumberOfAmmoToReload());
            wc.ReloadAmmoNow();
            // The reserve gives its 9: 13 − 9 = 4.
            Assert.Equal((12, 4), (wc.ammoInClip, wc.ammoInReserve));
            wc.ammoInClip = 0;
            wc.ReloadAmmoNow();
            // Only 4 are left, so the clip gets 4 and the reserve is empty.
            Assert.Equal((4, 0), (wc.ammoInClip, wc.ammoInReserve));

            // a clip less what is left, 8 bullets for 16 coins; short of coins, as many as they cover
            BuyAmmoPanel.BuyBulletsStatic(4);
            // With 4 in the clip, 12 − 4 = 8 bullets cost 16 coins: 1000 → 984, and the reserve
            // goes 0 → 8.
            Assert.Equal((984, 8), (PlayingData.Instance.coins, wc.ammoInReserve));
            PlayingData.Instance.coins = 7;
            BuyAmmoPanel.BuyBulletsStatic();
            // Seven coins buy 3 bullets for 6, leaving 1 coin and 8 + 3 = 11 in the reserve.
            Assert.Equal((1, 11), (PlayingData.Instance.coins, wc.ammoInReserve));

            // a grenade (100 coins) only when the coins cover it
            BuyAmmoPanel.BuyGrenadesStatic();
            // One coin is short of 100, so the count stays 3.
            Assert.Equal(3, GameData.Instance.grenades);
            PlayingData.Instance.coins = 150;
            BuyAmmoPanel.BuyGrenadesStatic();
            // 150 − 100 = 50 coins left and 4 grenades.
            Assert.Equal((50, 4), (PlayingData.Instance.coins, GameData.Instance.grenades));

            // with no game controller in the scene a weapon still loads its ammo and clip size
            Object.DestroyImmediate(GameController.Instance.gameObject);
            PlayerPrefs.SetInt("weapon2_ammoinclip", 5);
            // Assigning currentWeapon loads the rifle's clip size of 30 and its saved clip of 5.
            wc.currentWeapon = GameData.Instance.GetWeaponData("weapon2");
            Assert.Equal((30, 5), (wc.clipSize, wc.ammoInClip));
        }
    }
}
