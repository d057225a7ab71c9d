/*
 * Drives the start's menu and round panels through named button clicks, then checks coins,
 * diamonds, grenades, PlayerPrefs keys, time scale and the panels' own Text and GameObject fields.
 * Each test boots the program in the constructor. Dispose puts back the static mode, jump-menu and
 * daily-popup flags that tests change. Panel internals are read by field name through reflection
 * with Get, Txt and Shown, so a renamed field fails at run time, not at compile time. Menu reloads
 * the main menu scene wherever a test needs the panels rebuilt from saved state.
 */
using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The panels of the start's scenes (the main menu's shop, achievement and reward panels, the round's buy ammo panel), through their buttons.
    /// </summary>
    public class PanelTests : World
    {
        public PanelTests() => Program.Boot();

        /// <summary>
        /// These are static fields, so they outlive scene reloads; resetting them here lets later
        /// tests in the same process start in arcade mode, with no jump menu and with the session
        /// popup not yet done.
        /// </summary>
        public override void Dispose()
        {
            GameController.targetGameMode = GameController.GameMode.ARCADE;
            MainMenu.jumpMenu = MainMenu.JumpMenu.None;
            AutoPopupDailyReward.isDoneForSession = false;
            base.Dispose();
        }

        static PlayingData Data => PlayingData.Instance;

        /// <summary>
        /// GameObject.Find returns only active objects, so the named object must be active in the
        /// current scene; a name that isn't found throws NullReferenceException here rather than
        /// failing an assertion.
        /// </summary>
        static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        static void Click(string button) => Program.Click(button);

        /// <summary>Loads the main menu again, as returning to it does.</summary>
        static MainMenuNew Menu()
        {
            SceneManager.LoadScene("MainMenu");
            // LoadScene takes effect on a later frame, so the two steps let the switch happen and
            // the new scene's components run their start-up before FindObjectOfType looks for the
            // menu.
            EngineHost.Step();
            EngineHost.Step();
            return UnityEngine.Object.FindObjectOfType<MainMenuNew>();
        }

        [Fact]
        public void BuyAmmoPanelBuysWithCoinsSavesItsTogglesAndPausesWhileOpen()
        {
            Program.Begin("arcade", "1");
            // The wait ends once the controller exists and loading has finished, so the panel
            // opens in the round's scene and not during the load.
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != null && !LoadingManager.isLoading));
            WeaponController weapons = WeaponController.Instance;
            // With no grenades left, switching on the grenade toggle below has something to buy at
            // once.
            GameData.Instance.grenades = 0;
            int coins = Data.coins, reserve = weapons.ammoInReserve;
            GameUi.Instance.ShowAmmoPanel();
            var panel = Find<BuyAmmoPanel>("buyAmmoPanel");
            // Opening the panel pauses the game with timeScale 0; the price texts show 24 for
            // bullets and 100 for grenades.
            Assert.Equal(("24", "100", 0f), (Txt(panel, "ammoPriceTxt"), Txt(panel, "grenadePriceTxt"), Time.timeScale));

            Click("BuyBulletsButton");
            // One bullet purchase spends 24 coins for 12 rounds in reserve.
            Assert.Equal((coins - 24, reserve + 12), (Data.coins, weapons.ammoInReserve));
            // auto-buy grenades switched on with none left buys one at once
            Click("autoBuyGrenade");
            Click("autoBuyBullet");
            // Both toggles are saved as 1, and the immediate grenade buy spends 100 more: 24 + 100
            // = 124 coins below the start.
            Assert.Equal((1, 1, 1, coins - 124), (PlayerPrefs.GetInt("autobuygrenade"), PlayerPrefs.GetInt("autobuybullet"), GameData.Instance.grenades, Data.coins));
            // The money and grenade texts refresh on the next frame, not inside the click.
            EngineHost.Step();
            Assert.Equal(((coins - 124).ToString(), "1"), (Txt(panel, "moneytxt"), Txt(panel, "grenadetxt")));
            // A second click on the same toggle turns it off and saves 0.
            Click("autoBuyBullet");
            Assert.Equal(0, PlayerPrefs.GetInt("autobuybullet"));
            Click("CloseAmmoPanelButton");
            Assert.Equal(1f, Time.timeScale);
            AssertNoExceptions();
        }

        [Fact]
        public void ArmorPanelRepairsAndUpgradesWithCoinsOrMissingGoldBoughtWithGems()
        {
            var panel = Find<ArmorPanel>("ArmorPanel");
            // Armor at 20 gives the repair button something to restore; the step lets the panel
            // pick the value up.
            GameData.Instance.armor = 20;
            EngineHost.Step();
            Click("armorbtn");
            // The repair brings armor to 50 and leaves 940 coins.
            Assert.Equal((940, 50f), (Data.coins, GameData.Instance.armor));
            Click("uparmorbtn");
            // The first upgrade costs 500 (940 to 440) and saves armorlevel 1.
            Assert.Equal((440, 1), (Data.coins, PlayerPrefs.GetInt("armorlevel")));
            EngineHost.Step();
            // At level 1 the panel shows 50 of 100 armor, a repair price of 100 and a next upgrade
            // price of 1500; the attribute display reads 1 of 3 levels, so the bar's value is 1/3.
            Assert.Equal(("50 / 100", "100", "1500"), (Txt(panel, "armorAmt"), Txt(panel, "armorbtntxt"), Txt(panel, "upbtntxt")));
            Assert.Equal("1 / 3", Txt(panel.upgradeAttributeDisplay, "valueText"));
            Assert.Equal(1f / 3, Get<Slider>(panel.upgradeAttributeDisplay, "bar").value, 4);

            Click("uparmorbtn");
            // 440 coins fall short of 1500 by 1060, so the gold-for-gems sub panel opens instead
            // of upgrading and asks 11 gems.
            Assert.Equal(("1060", "11"), (Txt(panel.buyGoldWithGemSubPanel, "missingGoldText"), Txt(panel.buyGoldWithGemSubPanel, "gemCostText")));
            Click("BuyGoldButton");
            Assert.False(panel.buyGoldWithGemSubPanel.gameObject.activeSelf);
            // Confirming spends 11 gems (leaving 39) and all 440 coins, applies the upgrade to
            // level 2 and closes the sub panel.
            Assert.Equal((39, 0, 2), (Data.diamonds, Data.coins, PlayerPrefs.GetInt("armorlevel")));

            // With 1 diamond and 0 coins, the 2-gem price of the repair can't be met.
            Data.diamonds = 1;
            EngineHost.Step();
            Click("armorbtn");
            Assert.Equal("2", Txt(panel.buyGoldWithGemSubPanel, "gemCostText"));
            Click("BuyGoldButton");
            // The get-more-gems panel opens instead, and nothing is spent: diamonds stay 1 and
            // armor stays 50.
            Assert.True(panel.getMoreGemSubPanel.gameObject.activeSelf);
            Assert.Equal((1, 50f), (Data.diamonds, GameData.Instance.armor));
            AssertNoExceptions();
        }

        [Fact]
        public void ActiveSkillSelectPanelWrapsBuysWithDiamondsAndEquipsForTheNextRound()
        {
            var panel = Find<ActiveSkillSelectPanel>("ActiveSkillSelectPanel");
            Assert.Equal("ADRENALINE", Txt(panel, "currentSelectText"));
            // The panel opens on ADRENALINE, still locked, with its purchase button shown.
            Assert.True(Shown(panel, "purchasebtn") && Shown(panel, "lockedtext"));

            Click("LeftButton");
            EngineHost.Step();
            Assert.Equal("DEADEYE", Txt(panel, "currentSelectText"));
            // Two right steps from DEADEYE reach BULLET TIME, priced 20.
            Click("RightButton");
            Click("RightButton");
            EngineHost.Step();
            Assert.Equal(("BULLET TIME", "20"), (Txt(panel, "currentSelectText"), Txt(panel, "purchaseCostText")));
            Click("purchasebtn");
            // Buying spends 20 diamonds (50 to 30) and saves activeskill2_available as 1.
            Assert.Equal((30, 1), (Data.diamonds, PlayerPrefs.GetInt("activeskill2_available")));
            EngineHost.Step();
            Assert.True(Shown(panel, "equipbtn") && !Shown(panel, "purchasebtn"));
            // After a frame, equipping replaces the equip button with the equipped label.
            Click("equipbtn");
            EngineHost.Step();
            Assert.True(Shown(panel, "equippedtxt") && !Shown(panel, "equipbtn"));

            // IRON SKIN costs 30
            Data.diamonds = 19;
            // With 19 diamonds, below the 30 price, the purchase changes nothing and opens the
            // get-more-gems panel.
            Click("RightButton");
            EngineHost.Step();
            Click("purchasebtn");
            Assert.Equal(19, Data.diamonds);
            Assert.True(Shown(panel, "getMoreGemSubPanel"));

            // The equipped skill carries into a new arcade round as the controller's current
            // ultimate, with key activeskill2 and amount 0.4.
            Program.Begin("arcade", "1");
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != null));
            Assert.Equal(("activeskill2", 0.4f), (GameController.Instance.currentUltimate.Key, GameController.Instance.ultimateAmount));
            AssertNoExceptions();
        }

        [Fact]
        public void GrenadePanelOldBuysGrenadesForDiamondsOrOpensMoreGold()
        {
            var panel = Find<GrenadePanelOld>("GrenadePanelOld");
            var shop = Find<ShopPanel>("ShopPanel");
            // The pack of five costs 40 diamonds here (50 to 10) and brings grenades to 8.
            Click("Buy5GrenadesButton");
            Assert.Equal((10, 8), (Data.diamonds, GameData.Instance.grenades));
            // The purchase leaves a floating "+5" label under the shop; it is kept so that its
            // rise can be checked later.
            Text floating = shop.GetComponentsInChildren<Text>().Single(t => t.text == "+5");
            // Joins every non-empty Text under the shop in hierarchy order, which the asserts
            // below expect to be the floating labels only.
            Func<string> effects = () => string.Join(" ", shop.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != ""));
            Click("Buy1GrenadesButton");
            // One grenade costs 10 diamonds and empties the balance.
            Assert.Equal((0, 9), (Data.diamonds, GameData.Instance.grenades));
            Click("Buy10GrenadesButton");
            // Ten grenades can't be paid with 0 diamonds: the count stays 9 and the more-gold
            // panel opens.
            Assert.Equal(9, GameData.Instance.grenades);
            Assert.True(MasterCanvas.Instance.moreGoldPanel.activeSelf);
            Data.diamonds = 320;
            Click("Buy10GrenadesButton");
            Click("Buy50GrenadesButton");
            // 320 diamonds cover the 10 and 50 packs exactly, leaving 0 diamonds and 69 grenades.
            Assert.Equal((0, 69), (Data.diamonds, GameData.Instance.grenades));

            // The labels are checked with the game paused: after 0.5 s all four are still shown
            // and the first has risen above y 20, and by 1.1 s all are gone.
            Time.timeScale = 0;
            EngineHost.Run(0.5f);
            Assert.Equal(" x 69", Txt(panel, "currgrenades"));
            Assert.Equal("+5 +1 +10 +50", effects());
            Assert.True(floating.transform.position.y > 20f);
            EngineHost.Run(0.6f);
            Assert.Equal("", effects());
            AssertNoExceptions();
        }

        [Fact]
        public void AchievementRowsCountEventsRefreshAndPayEachTierOnce()
        {
            var tracker = Find<AchievementTracker>("AchievementTracker");
            AchievementSinglePanelItem[] rows = tracker.GetComponentsInChildren<AchievementSinglePanelItem>();
            // There is one row for each enabled achievement.
            Assert.Equal(GameData.Instance.achievementsdata.Values.Count(a => a.enabled), rows.Length);
            AchievementSinglePanelItem row = rows.Single(r => r.achdat.Key == "achievement1");
            // achievement1 counts kills toward a goal of 10; before any progress the outer red dot
            // is hidden.
            Assert.Equal(("Kill zombies", "0/10", false), (Txt(row, "desc"), Txt(row, "progress"), Shown(tracker, "externalRedDot")));

            // Twelve zombie deaths pass the goal of 10.
            for (int i = 0; i < 12; i++)
                GameWorldEvent<ZombieDeathEvent>.Send(null, new ZombieDeathEvent());
            Data.AddCoins(250);
            Data.AddCoins(-100);
            // After +250 and -100, achievement9 holds 250, so only the gain is counted.
            Assert.Equal((12, 250), (PlayerPrefs.GetInt("achievement_curramt_achievement1"), PlayerPrefs.GetInt("achievement_curramt_achievement9")));
            // Rows refresh over time rather than on each event; after half a second the row shows
            // 12/10 and a reward of 5.
            EngineHost.Run(0.5f);
            Assert.Equal(("12/10", "5"), (Txt(row, "progress"), Txt(row, "btntxt")));
            Button claim = Get<Button>(row, "claimbtn");
            Assert.True(claim.interactable && Shown(row, "reddot") && Shown(tracker, "externalRedDot"));
            Assert.True(Shown(Find<AchievementIndicator>("AchievementIndicator"), "display"));

            claim.onClick.Invoke();
            // The claim pays 5 diamonds (50 to 55), moves achievement1 to stage 1 and also adds 5
            // to achievement10.
            Assert.Equal((55, 1, 5), (Data.diamonds, PlayerPrefs.GetInt("achievement_stage_achievement1"), PlayerPrefs.GetInt("achievement_curramt_achievement10")));
            Assert.True(Shown(tracker, "claimpopup"));
            Assert.Equal("+5", Txt(tracker, "claimtext"));
            EngineHost.Step();
            // The next tier needs 50 and pays 10; 12 is short of it, so claiming is disabled and
            // the outer red dot clears.
            Assert.Equal(("12/50", "10", false, false), (Txt(row, "progress"), Txt(row, "btntxt"), claim.interactable, Shown(tracker, "externalRedDot")));
            Click("ClosePopupButton");
            Assert.False(Shown(tracker, "claimpopup"));
            // The indicator's display is hidden within 0.6 s after the popup closes.
            EngineHost.Run(0.6f);
            Assert.False(Shown(Find<AchievementIndicator>("AchievementIndicator"), "display"));
            AssertNoExceptions();
        }

        [Fact]
        public void MainMenuNewShowsTheBetaMessageFirstThenTheJumpMenu()
        {
            // Without the accepted flag, the beta message shows first and holds back the jump to
            // level select.
            PlayerPrefs.DeleteKey("accepted_beta_message");
            Data.SelectedLevelNumber = 4;
            MainMenu.jumpMenu = MainMenu.JumpMenu.NextMission;
            MainMenuNew first = Menu();
            Assert.True(first.betaMsgPanel.activeSelf);
            Assert.False(first.mainMenuPanel.activeSelf || first.levelSelectPanel.activeSelf || first.equipmentSelectPanel.activeSelf);
            Click("AcceptButton");

            // Once accepted, the NextMission jump opens level select, moves from level 4 to 5 and
            // resets jumpMenu to None.
            MainMenuNew next = Menu();
            Assert.True(next.levelSelectPanel.activeSelf);
            Assert.False(next.mainMenuPanel.activeSelf || next.equipmentSelectPanel.activeSelf);
            Assert.Equal((5, MainMenu.JumpMenu.None), (Data.SelectedLevelNumber, MainMenu.jumpMenu));
            // Repeating NextMission now leaves the selected level at 5.
            MainMenu.jumpMenu = MainMenu.JumpMenu.NextMission;
            Menu();
            Assert.Equal(5, Data.SelectedLevelNumber);

            MainMenu.jumpMenu = MainMenu.JumpMenu.RestartMission;
            MainMenuNew restart = Menu();
            Assert.True(restart.equipmentSelectPanel.activeSelf);
            Assert.False(restart.mainMenuPanel.activeSelf || restart.levelSelectPanel.activeSelf);
            // RestartMission opened equipment select; the next plain reload shows the main menu,
            // so that jump was cleared too.
            Assert.True(Menu().mainMenuPanel.activeSelf);
            AssertNoExceptions();
        }

        [Fact]
        public void ModeAndWorldMapAreaButtonsRecordTheChoice()
        {
            // Each mode button sets the static targetGameMode and plays the "Tap" sound; the area
            // buttons store the area on the playing data.
            Click("EndlessButton");
            Assert.Equal((GameController.GameMode.ENDLESS, "Tap"), (GameController.targetGameMode, MasterAudio.SoundsPlayed.Last()));
            Click("AdventureButton");
            Assert.Equal(GameController.GameMode.ADVENTURE, GameController.targetGameMode);
            Click("ArcadeButton");
            Assert.Equal(GameController.GameMode.ARCADE, GameController.targetGameMode);
            Click("CRASH_SITE");
            Assert.Equal(WorldMapAreaSelectedEvent.AREA.CRASH_SITE, Data.worldMapSelectedArea);
            Click("HOSPITAL");
            Assert.Equal(WorldMapAreaSelectedEvent.AREA.HOSPITAL, Data.worldMapSelectedArea);
        }

        [Fact]
        public void AutoPopupDailyRewardShowsTheClaimableRewardToReturningPlayersOncePerSession()
        {
            // Reloads the menu and reports whether the daily reward panel came up.
            Func<bool> popup = () => { Menu(); return Shown(Find<DailyRewards>("DailyRewards"), "panel"); };
            Assert.False(Shown(Find<DailyRewards>("DailyRewards"), "panel"));
            // No popup shows at boot, yet the session flag is set, so reloads stay quiet until the
            // flag is cleared again.
            Assert.True(AutoPopupDailyReward.isDoneForSession);

            AutoPopupDailyReward.isDoneForSession = false;
            GameData.Instance.unlockedlevel = 2;
            Assert.True(popup());
            Click("ClaimDailyRewardButton");
            var rewards = Find<DailyRewards>("DailyRewards");
            // The claim pays 5 (50 to 55), closes the panel and clears allowclaim, so calling
            // ClaimReward directly afterwards changes nothing.
            Assert.Equal((55, false, false), (Data.diamonds, Shown(rewards, "panel"), rewards.allowclaim));
            rewards.ClaimReward();
            Assert.Equal(55, Data.diamonds);

            AutoPopupDailyReward.isDoneForSession = false;
            // Right after a claim, nothing is claimable.
            Assert.False(popup());
            // Backdating the last claim by a day, stored as ticks, makes the reward due, but the
            // previous reload already set the session flag, so the popup shows only once the flag
            // is cleared.
            PlayerPrefs.SetString("dailyreward_lastclaim", DateTime.Now.AddDays(-1).Ticks.ToString());
            Assert.False(popup());
            AutoPopupDailyReward.isDoneForSession = false;
            Assert.True(popup());
            AssertNoExceptions();
        }

        [Fact]
        public void SetBgmVolumeAppliesTheSavedBusVolume()
        {
            Assert.Equal(1f, Find<PlaylistController>("PlaylistController").PlaylistVolume);
            // The playlist starts at full volume; the saved BGM bus volume of 0.3 is applied when
            // the menu loads.
            PlayerPrefs.SetFloat("MasterAudio_BusVolume_BGM", 0.3f);
            Menu();
            Assert.Equal(0.3f, Find<PlaylistController>("PlaylistController").PlaylistVolume);
        }

        [Fact]
        public void WeaponPreviewShowsOnlyTheChosenWeaponAndTurns()
        {
            var preview = Find<WeaponPreview>("WeaponPreview");
            GameObject pistol = GameObject.Find("weapon1"), rifle = GameObject.Find("weapon2");
            // Showing weapon2 hides weapon1; "none" hides both.
            WeaponPreview.Instance.SetWeaponDisplayed("weapon2");
            Assert.False(pistol.activeSelf);
            Assert.True(rifle.activeSelf);
            preview.SetWeaponDisplayed("none");
            Assert.False(pistol.activeSelf || rifle.activeSelf);

            // The rotator turns 60 degrees per second of scaled game time, compared modulo 360 to
            // match the wrapped Euler angle; with timeScale 0 it stays put.
            Transform rotator = Get<GameObject>(preview, "rotator").transform;
            float start = rotator.localEulerAngles.y;
            EngineHost.Run(1f);
            Assert.Equal((start + 60f) % 360f, rotator.localEulerAngles.y, 1);
            Time.timeScale = 0;
            EngineHost.Run(1f);
            Assert.Equal((start + 60f) % 360f, rotator.localEulerAngles.y, 1);
        }

        [Fact]
        public void CalculateGemLogsTheGemsForTheTypedGold()
        {
            var calc = Find<CalculateGem>("CalculateGem");
            // The component logs int.MaxValue at start.
            Assert.Contains("2147483647", EngineHost.Logs);
            calc.goldInput.text = "250";
            Click("CalculateButton");
            // Both expected values equal gold / 100 rounded up: 250 gives 3, and 2147483647 gives
            // 21474837.
            Assert.Equal("3", EngineHost.Logs.Last());
            calc.goldInput.text = "2147483647";
            Click("CalculateButton");
            Assert.Equal("21474837", EngineHost.Logs.Last());
        }

        /// <summary>
        /// Looks up instance fields of any access on the runtime type; private fields declared on
        /// base classes aren't returned, and a name that isn't found gives null and a
        /// NullReferenceException.
        /// </summary>
        static V Get<V>(object o, string field) =>
            (V)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Txt and Shown expect the field to hold a Text or a GameObject; otherwise the cast in Get
        /// throws.
        /// </summary>
        static string Txt(object o, string field) => Get<Text>(o, field).text;
        static bool Shown(object o, string field) => Get<GameObject>(o, field).activeSelf;
    }
}
