using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shop, main menu and achievement panels run through their button handlers.
    /// </summary>
    public class PanelTests : World
    {
        public override void Dispose()
        {
            GameController.targetGameMode = GameController.GameMode.ARCADE;
            MainMenu.jumpMenu = MainMenu.JumpMenu.None;
            AutoPopupDailyReward.isDoneForSession = false;
            base.Dispose();
        }

        [Fact]
        public void BuyAmmoPanelBuysBulletsAndGrenadesWithCoinsAndPausesWhileOpen()
        {
            PlayingData data = Data();
            new GameObject("TimeScaleManager").AddComponent<TimeScaleManager>();
            var weapons = new GameObject("WeaponController").AddComponent<WeaponController>();
            weapons.enabled = false;
            weapons.clipSize = 12;
            weapons.eachBulletCost = 2;
            PlayerPrefs.SetInt("autobuybullet", 1);

            var panel = Panel<BuyAmmoPanel>();
            Assert.True(Get<Toggle>(panel, "autoBuyBullet").isOn);
            Assert.False(Get<Toggle>(panel, "autoBuyGrenade").isOn);
            Assert.Equal("24", Txt(panel, "ammoPriceTxt"));
            Assert.Equal("100", Txt(panel, "grenadePriceTxt"));
            Assert.Equal(0f, Time.timeScale);

            panel.BuyBullets();
            Assert.Equal(976, data.coins);
            Assert.Equal(12, weapons.ammoInReserve);
            data.coins = 15;
            panel.BuyBullets();
            Assert.Equal(1, data.coins);
            Assert.Equal(19, weapons.ammoInReserve);
            panel.BuyGrenades();
            Assert.Equal(3, GameData.Instance.grenades);

            Get<Toggle>(panel, "autoBuyBullet").isOn = false;
            panel.ClickAutoBuyBullets();
            Assert.Equal(0, PlayerPrefs.GetInt("autobuybullet"));
            data.coins = 100;
            GameData.Instance.grenades = 0;
            Get<Toggle>(panel, "autoBuyGrenade").isOn = true;
            panel.ClickAutoBuyGrenades();
            Assert.Equal(1, PlayerPrefs.GetInt("autobuygrenade"));
            Assert.Equal(1, GameData.Instance.grenades);
            Assert.Equal(0, data.coins);

            EngineHost.Step();
            Assert.Equal("0", Txt(panel, "moneytxt"));
            Assert.Equal("19", Txt(panel, "bullettxt"));
            Assert.Equal("1", Txt(panel, "grenadetxt"));
            panel.gameObject.SetActive(false);
            Assert.Equal(1f, Time.timeScale);
            AssertNoExceptions();
        }

        [Fact]
        public void ArmorPanelRepairsAndUpgradesWithCoinsOrMissingGoldBoughtWithGems()
        {
            PlayingData data = Data();
            var moreGem = Panel<GetMoreGemSubPanel>(active: false);
            var buyGold = Panel<BuyGoldWithGemSubPanel>(p => Set(p, "getMoreGemSubPanel", moreGem), false);
            var panel = Panel<ArmorPanel>(p =>
            {
                p.buyGoldWithGemSubPanel = buyGold;
                p.getMoreGemSubPanel = moreGem;
                p.upgradeAttributeDisplay = Panel<AttributeDisplay>();
            });
            GameData.Instance.armor = 20;

            panel.RepairArmor();
            Assert.Equal(940, data.coins);
            Assert.Equal(50f, GameData.Instance.armor);
            panel.UpgradeArmor();
            Assert.Equal(440, data.coins);
            Assert.Equal(1, PlayerPrefs.GetInt("armorlevel"));
            EngineHost.Step();
            Assert.Equal("50 / 100", Txt(panel, "armorAmt"));
            Assert.Equal("100", Txt(panel, "armorbtntxt"));
            Assert.Equal("1500", Txt(panel, "upbtntxt"));
            Assert.Equal("1 / 3", Txt(panel.upgradeAttributeDisplay, "valueText"));
            Assert.Equal(1f / 3, Get<Slider>(panel.upgradeAttributeDisplay, "bar").value, 4);

            panel.UpgradeArmor();
            Assert.True(buyGold.gameObject.activeSelf);
            Assert.Equal("1060", Txt(buyGold, "missingGoldText"));
            Assert.Equal("11", Txt(buyGold, "gemCostText"));
            buyGold.BuyButton();
            Assert.False(buyGold.gameObject.activeSelf);
            Assert.Equal(39, data.diamonds);
            Assert.Equal(0, data.coins);
            Assert.Equal(2, PlayerPrefs.GetInt("armorlevel"));

            data.diamonds = 1;
            panel.RepairArmor();
            Assert.Equal("2", Txt(buyGold, "gemCostText"));
            buyGold.BuyButton();
            Assert.True(moreGem.gameObject.activeSelf);
            Assert.Equal(1, data.diamonds);
            Assert.Equal(50f, GameData.Instance.armor);
            AssertNoExceptions();
        }

        [Fact]
        public void ActiveSkillSelectPanelWrapsBuysWithDiamondsAndEquipsForTheNextRound()
        {
            PlayingData data = Data();
            var panel = Panel<ActiveSkillSelectPanel>();
            Assert.Equal("ADRENALINE", Txt(panel, "currentSelectText"));
            Assert.True(Shown(panel, "purchasebtn") && Shown(panel, "lockedtext"));

            panel.LeftButton();
            EngineHost.Step();
            Assert.Equal("DEADEYE", Txt(panel, "currentSelectText"));
            panel.RightButton();
            panel.RightButton();
            EngineHost.Step();
            Assert.Equal("BULLET TIME", Txt(panel, "currentSelectText"));
            Assert.Equal("20", Txt(panel, "purchaseCostText"));
            panel.PurchaseButton();
            Assert.Equal(30, data.diamonds);
            Assert.Equal(1, PlayerPrefs.GetInt("activeskill2_available"));
            EngineHost.Step();
            Assert.True(Shown(panel, "equipbtn"));
            Assert.False(Shown(panel, "purchasebtn"));
            panel.EquipButton();
            EngineHost.Step();
            Assert.True(Shown(panel, "equippedtxt"));
            Assert.False(Shown(panel, "equipbtn"));

            data.diamonds = 19;
            panel.PurchaseButton();
            Assert.Equal(19, data.diamonds);
            Assert.True(Shown(panel, "getMoreGemSubPanel"));

            var round = new GameObject("GameController");
            round.SetActive(false);
            GameController controller = round.AddComponent<GameController>();
            round.SetActive(true);
            Assert.Equal("activeskill2", controller.currentUltimate.Key);
            Assert.Equal(0.4f, controller.ultimateAmount);
            AssertNoExceptions();
        }

        [Fact]
        public void GrenadePanelOldBuysGrenadesForDiamondsOrOpensMoreGold()
        {
            PlayingData data = Data();
            var canvas = Panel<MasterCanvas>();
            var effect = EngineHost.CreatePrefab("TextEffect").AddComponent<Text>();
            var shop = Panel<ShopPanel>(p => Set(p, "textEffectPrefab", effect));
            var panel = Panel<GrenadePanelOld>();

            panel.Buy5Grenades();
            Assert.Equal(10, data.diamonds);
            Assert.Equal(8, GameData.Instance.grenades);
            Text floating = shop.GetComponentsInChildren<Text>().Single(t => t.text == "+5");
            Func<string> effects = () => string.Join(" ", shop.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != ""));
            panel.Buy1Grenades();
            Assert.Equal(0, data.diamonds);
            Assert.Equal(9, GameData.Instance.grenades);
            panel.Buy10Grenades();
            Assert.Equal(9, GameData.Instance.grenades);
            Assert.True(canvas.moreGoldPanel.activeSelf);
            data.diamonds = 320;
            panel.Buy10Grenades();
            panel.Buy50Grenades();
            Assert.Equal(0, data.diamonds);
            Assert.Equal(69, GameData.Instance.grenades);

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
        public void AchievementsCountEventsShowTiersAndPayClaims()
        {
            PlayingData data = Data();
            var tracker = Panel<AchievementTracker>();
            var indicator = Panel<AchievementIndicator>();
            var row = Panel<AchievementSinglePanelItem>(p => p.achdat = GameData.Instance.achievementsdata["achievement1"]);
            for (int i = 0; i < 12; i++)
                GameWorldEvent<ZombieDeathEvent>.Send(null, new ZombieDeathEvent());
            data.AddCoins(250);
            data.AddCoins(-100);
            Assert.Equal(12, PlayerPrefs.GetInt("achievement_curramt_achievement1"));
            Assert.Equal(250, PlayerPrefs.GetInt("achievement_curramt_achievement9"));

            EngineHost.Run(0.5f);
            Assert.Equal("Kill zombies", Txt(row, "desc"));
            Assert.Equal("12/10", Txt(row, "progress"));
            Assert.Equal("5", Txt(row, "btntxt"));
            Assert.True(Get<Button>(row, "claimbtn").interactable && Shown(row, "reddot"));
            Assert.True(Shown(indicator, "display"));

            row.ClaimReward();
            Assert.Equal(55, data.diamonds);
            Assert.Equal(1, PlayerPrefs.GetInt("achievement_stage_achievement1"));
            Assert.Equal(5, PlayerPrefs.GetInt("achievement_curramt_achievement10"));
            Assert.Equal("+5", Txt(tracker, "claimtext"));
            Assert.True(Shown(tracker, "claimpopup"));
            Assert.False(row.DoInit());
            Assert.Equal("12/50", Txt(row, "progress"));
            Assert.Equal("10", Txt(row, "btntxt"));
            EngineHost.Run(0.6f);
            Assert.False(Shown(indicator, "display"));
            AssertNoExceptions();
        }

        [Fact]
        public void MainMenuNewShowsTheBetaMessageFirstThenTheJumpMenu()
        {
            PlayingData data = Data();
            Func<MainMenuNew> menu = () => { var m = Panel<MainMenuNew>(); EngineHost.Step(); return m; };
            data.SelectedLevelNumber = 4;
            MainMenu.jumpMenu = MainMenu.JumpMenu.NextMission;

            MainMenuNew first = menu();
            Assert.True(first.betaMsgPanel.activeSelf);
            Assert.False(first.mainMenuPanel.activeSelf || first.levelSelectPanel.activeSelf || first.equipmentSelectPanel.activeSelf);
            first.AcceptBetaMessage();

            MainMenuNew next = menu();
            Assert.True(next.levelSelectPanel.activeSelf);
            Assert.False(next.mainMenuPanel.activeSelf || next.equipmentSelectPanel.activeSelf);
            Assert.Equal(5, data.SelectedLevelNumber);
            Assert.Equal(MainMenu.JumpMenu.None, MainMenu.jumpMenu);
            MainMenu.jumpMenu = MainMenu.JumpMenu.NextMission;
            menu();
            Assert.Equal(5, data.SelectedLevelNumber);

            MainMenu.jumpMenu = MainMenu.JumpMenu.RestartMission;
            MainMenuNew restart = menu();
            Assert.True(restart.equipmentSelectPanel.activeSelf);
            Assert.False(restart.mainMenuPanel.activeSelf || restart.levelSelectPanel.activeSelf);
            Assert.True(menu().mainMenuPanel.activeSelf);
            AssertNoExceptions();
        }

        [Fact]
        public void SetGameModeSetsTheModeOnClickOrOnEveryEnable()
        {
            var button = Panel<SetGameMode>(p =>
            {
                p.gameObject.AddComponent<Button>();
                p.triggerOnButtonClick = true;
                p.modeToSet = GameController.GameMode.ENDLESS;
            });
            var onEnable = Panel<SetGameMode>(p => { p.triggerOnEnable = true; p.modeToSet = GameController.GameMode.ADVENTURE; });
            Assert.Equal(GameController.GameMode.ADVENTURE, GameController.targetGameMode);
            button.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(GameController.GameMode.ENDLESS, GameController.targetGameMode);
            onEnable.gameObject.SetActive(false);
            onEnable.gameObject.SetActive(true);
            Assert.Equal(GameController.GameMode.ADVENTURE, GameController.targetGameMode);
        }

        [Fact]
        public void SelectGameModeButtonRecordsTheModeUntilDestroyed()
        {
            var select = Panel<SelectGameModeButton>(p =>
            {
                p.gameObject.AddComponent<Button>();
                Set(p, "gameMode", GameController.GameMode.ADVENTURE);
            });
            Button button = select.GetComponent<Button>();
            button.onClick.Invoke();
            Assert.Equal(GameController.GameMode.ADVENTURE, GameController.targetGameMode);
            Assert.Equal("Tap", MasterAudio.SoundsPlayed.Last());

            GameController.targetGameMode = GameController.GameMode.ENDLESS;
            UnityEngine.Object.DestroyImmediate(select);
            button.onClick.Invoke();
            Assert.Equal(GameController.GameMode.ENDLESS, GameController.targetGameMode);
        }

        [Fact]
        public void AutoPopupDailyRewardShowsTheClaimableRewardToReturningPlayersOncePerSession()
        {
            PlayingData data = Data();
            var rewards = Panel<DailyRewards>();
            Func<bool> popup = () => { Panel<AutoPopupDailyReward>(); EngineHost.Step(); return Shown(rewards, "panel"); };
            Assert.False(popup());
            Assert.True(AutoPopupDailyReward.isDoneForSession);

            AutoPopupDailyReward.isDoneForSession = false;
            GameData.Instance.unlockedlevel = 2;
            Assert.True(popup());
            rewards.ClaimReward();
            Assert.Equal(55, data.diamonds);
            Assert.False(Shown(rewards, "panel"));
            Assert.False(rewards.allowclaim);
            rewards.ClaimReward();
            Assert.Equal(55, data.diamonds);

            AutoPopupDailyReward.isDoneForSession = false;
            Assert.False(popup());
            PlayerPrefs.SetString("dailyreward_lastclaim", DateTime.Now.AddDays(-1).Ticks.ToString());
            Assert.False(popup());
            AutoPopupDailyReward.isDoneForSession = false;
            Assert.True(popup());
            AssertNoExceptions();
        }

        [Fact]
        public void SetBgmVolumeAppliesTheSavedBusVolume()
        {
            var playlist = new GameObject("Playlist").AddComponent<PlaylistController>();
            new GameObject("Bgm").AddComponent<SetBgmVolume>();
            EngineHost.Step();
            Assert.Equal(1f, playlist.PlaylistVolume);
            PlayerPrefs.SetFloat("MasterAudio_BusVolume_BGM", 0.3f);
            new GameObject("Bgm").AddComponent<SetBgmVolume>();
            EngineHost.Step();
            Assert.Equal(0.3f, playlist.PlaylistVolume);
        }

        [Fact]
        public void WeaponPreviewShowsOnlyTheChosenWeaponAndTurns()
        {
            GameObject pistol = new GameObject("pistol"), rifle = new GameObject("rifle");
            var preview = Panel<WeaponPreview>(p =>
            {
                var weapons = Get<StringToGameObject>(p, "weapons");
                weapons.keys.AddRange(new[] { "weapon1", "weapon2" });
                weapons.values.AddRange(new[] { pistol, rifle });
            });
            WeaponPreview.Instance.SetWeaponDisplayed("weapon2");
            Assert.False(pistol.activeSelf);
            Assert.True(rifle.activeSelf);
            preview.SetWeaponDisplayed("none");
            Assert.False(pistol.activeSelf || rifle.activeSelf);

            EngineHost.Run(1f);
            Assert.Equal(60f, Get<GameObject>(preview, "rotator").transform.localEulerAngles.y, 1);
            Time.timeScale = 0;
            EngineHost.Run(1f);
            Assert.Equal(60f, Get<GameObject>(preview, "rotator").transform.localEulerAngles.y, 1);
        }

        [Fact]
        public void CalculateGemLogsTheGemsForTheTypedGold()
        {
            var calc = Panel<CalculateGem>();
            Assert.Equal("2147483647", EngineHost.Logs.Last());
            calc.goldInput.text = "250";
            calc.OnClick();
            Assert.Equal("3", EngineHost.Logs.Last());
            calc.goldInput.text = "2147483647";
            calc.OnClick();
            Assert.Equal("21474837", EngineHost.Logs.Last());
        }

        /// <summary>GameData and PlayingData on one object, as the first scene holds them.</summary>
        static PlayingData Data()
        {
            var go = new GameObject("Data");
            go.AddComponent<GameData>();
            return go.AddComponent<PlayingData>();
        }

        /// <summary>
        /// A panel as its scene holds it: blank widgets in its empty serialized widget fields (GameObject fields
        /// get hidden objects), the scene's other references set by setup, then woken.
        /// </summary>
        static T Panel<T>(Action<T> setup = null, bool active = true) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T panel = go.AddComponent<T>();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.GetValue(panel) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                if (f.FieldType != typeof(GameObject) && !typeof(Graphic).IsAssignableFrom(f.FieldType) && !typeof(Selectable).IsAssignableFrom(f.FieldType)) continue;
                var w = new GameObject(f.Name);
                w.transform.SetParent(go.transform);
                if (f.FieldType == typeof(GameObject)) { w.SetActive(false); f.SetValue(panel, w); }
                else f.SetValue(panel, w.AddComponent(f.FieldType));
            }
            setup?.Invoke(panel);
            go.SetActive(active);
            return panel;
        }

        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

        static V Get<V>(object o, string field) =>
            (V)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

        static string Txt(object o, string field) => Get<Text>(o, field).text;
        static bool Shown(object o, string field) => Get<GameObject>(o, field).activeSelf;
    }
}
