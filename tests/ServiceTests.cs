/*
 * Exercises the game's ad, offerwall, analytics and sharing code end to end: each test boots the
 * game, clicks named buttons and advances engine time, then reads back the diamond count, the list
 * of shown ad placements and exact log lines. World gives each test a fresh engine and data
 * folder, and the constructor then boots the game, so the diamond sums below start from 50.
 * Advertisement.Ready and Advertisement.Result are static switches that tests flip to force
 * unready, skipped or failed ads, and Dispose restores them. The sharing tests first play arcade
 * level 1 through Round.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using EasyMobile;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Ads, offerwall, analytics and sharing, each through the game's wrapper over its stand-in service, in the start's scenes.</summary>
    public class ServiceTests : World
    {
        class Heard<T> : IGameWorldEventListener<T>
        {
            /// <summary>
            /// Counts every event of type T that reaches this listener, so a test can check that a
            /// reward event fired exactly once.
            /// </summary>
            public int count;
            public void Handle(IGameWorldEvent<T> evt) => count++;
        }

        /// <summary>
        /// The World constructor runs first, so boot happens on a reset engine. The banner is
        /// hidden before boot, so the first test's visible banner shows that boot itself opened it.
        /// </summary>
        public ServiceTests()
        {
            Advertisement.Shown.Clear();
            Advertisement.Banner.Hide();
            Program.Boot();
        }

        /// <summary>
        /// Ad readiness and result are static and outlive a test, so they are set back to a ready,
        /// finishing ad before the base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            Advertisement.Ready = true;
            Advertisement.Result = ShowResult.Finished;
            base.Dispose();
        }

        static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
        /// <summary>
        /// Counts exact matches rather than checking presence, so tests can prove an action
        /// happened once and not twice.
        /// </summary>
        static int Count(string line) => EngineHost.Logs.Count(l => l == line);
        static int Diamonds => PlayingData.Instance.diamonds;

        [Fact]
        public void AdManagerShowsRewardedVideosAndTheBanner()
        {
            AdManager ads = AdManager.Instance;
            Assert.True(Advertisement.Banner.Visible);

            // The return value is 1 when a video was shown and 0 when none was.
            Assert.Equal(1, ads.DisplayRewardedVideo());
            Assert.True(ads.watchedRewardAD);
            // Clearing the flag lets the next call prove it sets the flag again.
            ads.watchedRewardAD = false;
            bool? heard = null;
            Assert.Equal(1, ads.DisplayRewardedVideo(ok => heard = ok));
            Assert.True(heard == true && ads.watchedRewardAD);
            Assert.Equal(new[] { "rewardedVideo", "rewardedVideo" }, Advertisement.Shown);

            // A skipped video is no reward; with none ready nothing is shown.
            Advertisement.Result = ShowResult.Skipped;
            Assert.Equal(1, ads.DisplayRewardedVideo(ok => heard = ok));
            Assert.False(heard == true || ads.watchedRewardAD);
            Advertisement.Ready = false;
            Assert.Equal(0, ads.DisplayRewardedVideo(ok => heard = true));
            // Assert.False on a nullable fails on null, so this also proves the skipped video
            // called back with false and the unready call never called back.
            Assert.False(heard);
            // Two finished videos plus the skipped one; the unready attempt is not recorded.
            Assert.Equal(3, Advertisement.Shown.Count);
            AssertNoExceptions();
        }

        [Fact]
        public void SponsorUsShowsAnInterstitialSoonAfterTheTapWhileOneIsReady()
        {
            var sponsor = Find<SponsorUs>("SponsorUs");
            Assert.True(sponsor.activeObj.activeSelf && !sponsor.inactiveObj.activeSelf);
            Program.Click("SponsorUsButton");
            Assert.Empty(Advertisement.Shown);
            // The tap alone shows nothing; the interstitial appears within 0.2 s of game time.
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { "video" }, Advertisement.Shown);

            Advertisement.Ready = false;
            // One frame is enough for the button to notice that no ad is ready and swap to its
            // inactive object.
            EngineHost.Step();
            Assert.True(!sponsor.activeObj.activeSelf && sponsor.inactiveObj.activeSelf);
            AssertNoExceptions();
        }

        [Fact]
        public void FreeRewardVideoButtonPaysTwoDiamondsAndOpensThePanel()
        {
            var button = Find<FreeRewardVideoButton>("FreeRewardVideoButton");
            GameObject panel = Find<FreeRewardVideoUI>("FreeRewardVideoUI").panel;
            Program.Click("WatchVideoButton");
            EngineHost.Run(0.2f);
            // 50 + 2 = 52 diamonds, and the panel opens on success.
            Assert.Equal((52, true), (Diamonds, panel.activeSelf));
            Assert.Equal(1, Count("GameAnalytics event design:RewardVideo:WatchedSuccessfulRewardsGiven"));

            // A video that fails pays nothing; with none ready the button hides.
            panel.SetActive(false);
            Advertisement.Result = ShowResult.Failed;
            Program.Click("WatchVideoButton");
            EngineHost.Run(0.2f);
            Assert.Equal((52, false), (Diamonds, panel.activeSelf));
            Advertisement.Ready = false;
            EngineHost.Step();
            Assert.Equal((false, true), (button.activeObj.activeSelf, button.inactiveObj.activeSelf));
            AssertNoExceptions();
        }

        [Fact]
        public void FacebookButtonOpensThePageAndPaysEightyDiamondsOnceEver()
        {
            var fb = Find<FacebookFreeRewardButton>("FacebookFreeRewardButton");
            Program.Click("FacebookFreeRewardButton");
            Program.Click("FacebookFreeRewardButton");
            // Both clicks together pay 80 once, 50 + 80 = 130, and open the page once.
            Assert.Equal((130, 1), (Diamonds, Count("OpenURL: https://www.facebook.com/ExampleStudioPage/")));
            EngineHost.Run(1.1f);
            Assert.True(fb.facebookFreeRewardPopup.activeSelf);
            Assert.False(fb.gameObject.activeSelf);

            // A later visit to the menu hides the button at once.
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
            // The scene load takes effect after a step. GameObject.Find skips inactive objects, so
            // null means the button is gone or inactive.
            EngineHost.Step();
            Assert.Null(GameObject.Find("FacebookFreeRewardButton"));
            Assert.Equal(130, Diamonds);
            AssertNoExceptions();
        }

        [Fact]
        public void OfferwallButtonShowsItsPlacementAndPaysOnlyCurrencyTheOfferwallHolds()
        {
            var heard = new Heard<TapjoyRewardSuccessfulEvent>();
            GameWorldEvent<TapjoyRewardSuccessfulEvent>.AddListener(heard);
            var offerwall = Find<Button>("OfferwallButton");
            Assert.True(offerwall.interactable);
            Program.Click("OfferwallButton");
            EngineHost.Step();
            // With no currency awarded yet, the click shows the offerwall placement and the button
            // stays usable.
            Assert.Equal((1, 1, true), (Count("Tapjoy: showing content of placement OFFERWALL"), Count("OnClick() -> OFFERWALL"), offerwall.interactable));
            Assert.Equal(50, Diamonds);

            Tapjoy.AwardCurrency(30);
            Program.Click("OfferwallButton");
            Program.Click("OfferwallButton");
            // The listener registry is static, so the listener is removed before the asserts can
            // fail and leave it behind.
            GameWorldEvent<TapjoyRewardSuccessfulEvent>.RemoveListener(heard);
            // 50 + 30 = 80: the first click pays the awarded 30 and the second finds nothing left,
            // so only one reward event is raised.
            Assert.Equal((80, 1), (Diamonds, heard.count));
            AssertNoExceptions();
        }

        [Fact]
        public void GameOpenEndpointFiresOnceWhenLoadingIsOver()
        {
            const string shown = "Tapjoy: showing content of placement GAME_OPEN";
            // Boot has already shown the game-open placement once, and the runner then disabled
            // itself.
            Assert.Equal(1, Count(shown));
            Assert.False(Find<GameOpenEndpointRunner>("GameOpenEndpointRunner").enabled);

            LoadingManager.Instance.DoLoad("MainMenu", false, 0.1f, 0.5f, false, false);
            // Run with a condition returns true only if the condition holds within the 2 s.
            Assert.True(EngineHost.Run(2f, () => !LoadingManager.isLoading));
            // The placement is not shown the moment loading ends, but it is shown again within the
            // following second.
            Assert.Equal(1, Count(shown));
            EngineHost.Run(1f);
            Assert.Equal(2, Count(shown));
            AssertNoExceptions();
        }

        [Fact]
        public void DesignAndProgressionEventsReachGameAnalytics()
        {
            Program.Click("ArcadeButton");
            GALevelProgressUtil.TrackStart(3);
            GALevelProgressUtil.TrackFail(3);
            GALevelProgressUtil.TrackComplete(4);

            Assert.Equal(1, Count("GameAnalytics event design:MainMenu:ArcadeButton"));
            Assert.Equal(1, Count("GameAnalytics event progression:Start:GameVer1.0:Level3:CommonGameLevel"));
            Assert.Equal(1, Count("GameAnalytics event progression:Fail:GameVer1.0:Level3:CommonGameLevel"));
            Assert.Equal(1, Count("GameAnalytics event progression:Complete:GameVer1.0:Level4:CommonGameLevel"));
        }

        /// <summary>Arcade level 1 as the start plays it, with its share screen.</summary>
        static ShareGifManager Round()
        {
            Program.Begin("arcade", "1");
            // Fails the test if the level has not finished loading and created its GameController
            // within 5 s.
            Assert.True(EngineHost.Run(5f, () => GameController.Instance != null && !LoadingManager.isLoading));
            return ShareGifManager.Instance;
        }

        /// <summary>
        /// GameObject.Find cannot reach an inactive object, so the inactive share screen is found
        /// through its parent's transform.
        /// </summary>
        static void OpenShareScreen() => GameObject.Find("GameUi").transform.Find("ShareScreen").gameObject.SetActive(true);

        [Fact]
        public void RecordingKeepsTheLastGoodClip()
        {
            ShareGifManager share = Round();
            Recorder recorder = UnityEngine.Object.FindObjectOfType<Recorder>();
            // Reads the private clip field on every call, because each recording may replace it.
            Func<AnimatedClip> clip = () => (AnimatedClip)typeof(ShareGifManager).GetField("clip", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(share);

            share.Record(ShareGifManager.RECORDING_TYPE.LOW_HEALTH);
            EngineHost.Run(1f);
            share.StopRecording();
            // A one-second LOW_HEALTH recording yields a clip about 1 s long, checked to 2 decimal
            // places.
            Assert.Equal(1f, clip().Length, 2);

            share.Record();
            share.StopRecording();
            // An immediately stopped recording leaves the earlier clip in place.
            Assert.Equal(1f, clip().Length, 2);

            // Leaving danger while winning soon keeps the recording going.
            share.Record(ShareGifManager.RECORDING_TYPE.WINNING_SOON);
            share.Record(ShareGifManager.RECORDING_TYPE.LOW_HEALTH);
            share.StopRecording(ShareGifManager.RECORDING_TYPE.NO_LONGER_DYING);
            Assert.True(Gif.IsRecording(recorder));
            AssertNoExceptions();
        }

        [Fact]
        public void ScreenshotIsRenderedSavedPreviewedAndSharedAgainOnEachTap()
        {
            ShareGifManager share = Round();
            // The banner is hidden while a level is played.
            Assert.False(Advertisement.Banner.Visible);
            // A red background makes the captured pixels checkable below.
            Camera.main.backgroundColor = new Color(1, 0, 0);
            share.CaptureScreenshot(0);
            EngineHost.Run(0.1f);
            OpenShareScreen();
            string path = Path.Combine(Application.persistentDataPath, "ZH4GameplaySS.png");
            byte[] png = File.ReadAllBytes(path);
            RawImage preview = UnityEngine.Object.FindObjectOfType<ScreenshotPreviewArea>().GetComponent<RawImage>();
            Assert.Equal(((Texture2D)preview.texture).EncodeToPNG(), png);
            Assert.Equal(32, preview.texture.width);
            // The first pixel of the IDAT data (after the row's filter byte) is the camera's red.
            var pixels = new MemoryStream();
            // Offset 41 is the 8-byte PNG signature, the 25-byte IHDR chunk and the next chunk's
            // 8-byte length and type, assuming IDAT comes right after IHDR.
            new ZLibStream(new MemoryStream(png, 41, png.Length - 41), CompressionMode.Decompress).CopyTo(pixels);
            Assert.Equal(new byte[] { 0, 255, 0, 0 }, pixels.ToArray().Take(4));

            Program.Click("ShareButton");
            Assert.Equal(Path.Combine(Application.persistentDataPath, "shareImg.png"), MobileNativeShare.LastSharedPath);
            Assert.Equal(png, File.ReadAllBytes(MobileNativeShare.LastSharedPath));
            // Deleting the copy shows that the second tap writes the file again.
            File.Delete(MobileNativeShare.LastSharedPath);
            Program.Click("ShareButton");
            Assert.True(File.Exists(MobileNativeShare.LastSharedPath));
            Assert.Equal(2, Count("GameAnalytics event design:Sharing:ShareButtonClicked"));
            AssertNoExceptions();
        }

        [Fact]
        public void FailedOrTimedOutUploadAsksToTryAgain()
        {
            Round();
            OpenShareScreen();
            Text processing = GameObject.Find("processingTxt").GetComponent<Text>();
            Program.Click("UploadButton");
            EngineHost.Step();
            // One frame is enough for the upload to fail and ask to try again.
            Assert.Equal("Fail - Try Again", processing.text);

            // An upload that never answers times out after 3 s of real time, also while paused.
            processing.text = "";
            // With this object inactive the upload gets no answer, so only the timeout can end it.
            GameObject.Find("[PluginDriver]").SetActive(false);
            // A zero time scale shows that the timeout counts real time, not game time.
            Time.timeScale = 0f;
            Program.Click("UploadButton");
            EngineHost.Run(2.9f);
            Assert.Equal("", processing.text);
            // Still blank at 2.9 s and failed by 3.1 s, which brackets the 3 s timeout.
            EngineHost.Run(0.2f);
            Assert.Equal("Fail - Try Again", processing.text);
            Assert.Equal(1, Count("Upload fail - Timeout"));
            Assert.Equal(1, Count("GameAnalytics event design:Sharing:OnGiphyUploadFailedTimeout"));
            AssertNoExceptions();
        }
    }
}
