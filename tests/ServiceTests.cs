using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using EasyMobile;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Ads, offerwall, analytics and sharing, each through the game's wrapper over its stand-in service.</summary>
    public class ServiceTests : World
    {
        class Heard<T> : IGameWorldEventListener<T>
        {
            public int count;
            public void Handle(IGameWorldEvent<T> evt) => count++;
        }

        public ServiceTests()
        {
            Advertisement.Shown.Clear();
            Advertisement.Banner.Hide();
        }

        public override void Dispose()
        {
            Advertisement.Ready = true;
            Advertisement.Result = ShowResult.Finished;
            base.Dispose();
        }

        /// <summary>Builds a scene as its file would (components wake after the builder) and steps its first frame.</summary>
        static void Scene(Action build)
        {
            EngineHost.RegisterScene("Test", build);
            SceneManager.LoadScene("Test");
            EngineHost.Step();
            EngineHost.Step();
        }

        static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();
        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        static int Count(string line) => EngineHost.Logs.Count(l => l == line);
        static int Diamonds => PlayingData.Instance.diamonds;

        [Fact]
        public void AdManagerShowsRewardedVideosAndTheBannerUntilHidden()
        {
            Scene(() => Add<AdManager>("AdManager"));
            AdManager ads = AdManager.Instance;
            Assert.True(Advertisement.Banner.Visible);

            Assert.Equal(1, ads.DisplayRewardedVideo());
            Assert.True(ads.watchedRewardAD);
            ads.watchedRewardAD = false;
            bool? heard = null;
            Assert.Equal(1, ads.DisplayRewardedVideo(ok => heard = ok));
            Assert.True(heard);
            Assert.True(ads.watchedRewardAD);
            Assert.Equal(new[] { "rewardedVideo", "rewardedVideo" }, Advertisement.Shown);

            // A skipped video is no reward; with none ready nothing is shown.
            Advertisement.Result = ShowResult.Skipped;
            Assert.Equal(1, ads.DisplayRewardedVideo(ok => heard = ok));
            Assert.False(heard);
            Assert.False(ads.watchedRewardAD);
            Advertisement.Ready = false;
            Assert.Equal(0, ads.DisplayRewardedVideo(ok => heard = true));
            Assert.False(heard);
            Assert.Equal(3, Advertisement.Shown.Count);

            Add<HideAdBanner>("HideAdBanner");
            Assert.False(Advertisement.Banner.Visible);
            AssertNoExceptions();
        }

        [Fact]
        public void SponsorUsShowsAnInterstitialSoonAfterTheTap()
        {
            SponsorUs sponsor = null;
            Scene(() =>
            {
                Add<AdManager>("AdManager");
                sponsor = Add<SponsorUs>("SponsorUs");
                sponsor.activeObj = new GameObject("Active");
                sponsor.inactiveObj = new GameObject("Inactive");
            });
            Assert.True(sponsor.activeObj.activeSelf);
            Assert.False(sponsor.inactiveObj.activeSelf);

            sponsor.DoShow();
            Assert.Empty(Advertisement.Shown);
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { "video" }, Advertisement.Shown);
            AssertNoExceptions();
        }

        [Fact]
        public void FreeRewardVideoButtonPaysTwoDiamondsAndOpensThePanel()
        {
            FreeRewardVideoButton freeVideo = null;
            GameObject panel = null;
            Scene(() =>
            {
                Add<PlayingData>("PlayingData");
                Add<AdManager>("AdManager");
                Add<FreeRewardVideoManager>("FreeRewardVideoManager");
                panel = new GameObject("Panel");
                panel.SetActive(false);
                Add<FreeRewardVideoUI>("FreeRewardVideoUI").panel = panel;
                freeVideo = Add<FreeRewardVideoButton>("FreeRewardVideoButton");
                freeVideo.activeObj = new GameObject("Active");
                new GameObject("Button").AddComponent<Button>().transform.SetParent(freeVideo.activeObj.transform);
                freeVideo.inactiveObj = new GameObject("Inactive");
            });
            Assert.True(freeVideo.activeObj.activeSelf);
            Assert.False(freeVideo.inactiveObj.activeSelf);

            freeVideo.activeObj.GetComponentInChildren<Button>().onClick.Invoke();
            EngineHost.Run(0.2f);
            Assert.Equal(52, Diamonds);
            Assert.True(panel.activeSelf);
            Assert.Equal(1, Count("GameAnalytics event design:RewardVideo:WatchedSuccessfulRewardsGiven"));

            // A video that fails pays nothing; with none ready the button hides.
            panel.SetActive(false);
            Advertisement.Result = ShowResult.Failed;
            freeVideo.activeObj.GetComponentInChildren<Button>().onClick.Invoke();
            EngineHost.Run(0.2f);
            Assert.Equal((52, false), (Diamonds, panel.activeSelf));
            Advertisement.Ready = false;
            EngineHost.Step();
            Assert.Equal((false, true), (freeVideo.activeObj.activeSelf, freeVideo.inactiveObj.activeSelf));
            AssertNoExceptions();
        }

        [Fact]
        public void FacebookButtonOpensThePageAndPaysEightyDiamondsOnceEver()
        {
            FacebookFreeRewardButton fb = null;
            Action build = () =>
            {
                Add<PlayingData>("PlayingData");
                fb = Add<FacebookFreeRewardButton>("Facebook");
                fb.facebookFreeRewardPopup = new GameObject("Popup");
                fb.facebookFreeRewardPopup.SetActive(false);
            };
            Scene(build);
            fb.OnClick();
            fb.OnClick();
            Assert.Equal(130, Diamonds);
            Assert.Equal(1, Count("OpenURL: https://www.facebook.com/ExampleStudioPage/"));
            EngineHost.Run(1.1f);
            Assert.True(fb.facebookFreeRewardPopup.activeSelf);
            Assert.False(fb.gameObject.activeSelf);

            // A later visit to the menu hides the button at once.
            Scene(build);
            Assert.False(fb.gameObject.activeSelf);
            Assert.Equal(130, Diamonds);
            AssertNoExceptions();
        }

        [Fact]
        public void TapjoyButtonIsInteractableWithReadyContentAndShowsItsPlacement()
        {
            Button btn = null;
            Scene(() =>
            {
                Add<TapjoyManager>("TapjoyManager");
                btn = Add<Button>("OfferwallButton");
                btn.interactable = false;
                btn.gameObject.AddComponent<TapjoyButtonClick>().whichPlacement = TapjoyManager.PLACEMENT.OFFERWALL;
            });
            Assert.True(btn.interactable);

            btn.onClick.Invoke();
            EngineHost.Step();
            Assert.Equal(1, Count("Tapjoy: showing content of placement OFFERWALL"));
            Assert.Equal(1, Count("OnClick() -> OFFERWALL"));
            Assert.True(btn.interactable);
            AssertNoExceptions();
        }

        [Fact]
        public void CheckForIncomingRewardPaysOnlyCurrencyTheOfferwallHolds()
        {
            var heard = new Heard<TapjoyRewardSuccessfulEvent>();
            GameWorldEvent<TapjoyRewardSuccessfulEvent>.AddListener(heard);
            Button btn = null;
            Scene(() =>
            {
                Add<PlayingData>("PlayingData");
                Add<TapjoyManager>("TapjoyManager");
                btn = Add<Button>("CheckButton");
                var check = new GameObject("Check").AddComponent<TapjoyCheckForIncomingReward>();
                check.doOnClick = true;
                check.transform.SetParent(btn.transform);
            });
            Assert.Equal(50, Diamonds);

            Tapjoy.AwardCurrency(30);
            btn.onClick.Invoke();
            btn.onClick.Invoke();
            GameWorldEvent<TapjoyRewardSuccessfulEvent>.RemoveListener(heard);
            Assert.Equal(80, Diamonds);
            Assert.Equal(1, heard.count);
            AssertNoExceptions();
        }

        [Fact]
        public void GameOpenEndpointFiresOnceWhenLoadingIsOver()
        {
            Add<LoadingManager>("LoadingManager");
            GameOpenEndpointRunner runner = null;
            EngineHost.RegisterScene("Menu", () =>
            {
                Add<TapjoyManager>("TapjoyManager");
                runner = Add<GameOpenEndpointRunner>("Runner");
                Set(runner, "ep", Add<TapjoyEndPointHere>("GameOpenEndpoint"));
            });
            LoadingManager.Instance.DoLoad("Menu", false, 0.1f, 0.5f, false, false);
            const string shown = "Tapjoy: showing content of placement GAME_OPEN";

            Assert.True(EngineHost.Run(2f, () => !LoadingManager.isLoading));
            Assert.Equal(0, Count(shown));
            EngineHost.Run(1f);
            Assert.Equal(1, Count(shown));
            Assert.False(runner.enabled);
            AssertNoExceptions();
        }

        [Fact]
        public void DesignAndProgressionEventsReachGameAnalytics()
        {
            Button btn = null;
            Scene(() =>
            {
                btn = Add<Button>("ShopButton");
                var ga = btn.gameObject.AddComponent<GADesignEvent>();
                ga.sendOnEnable = ga.sendOnButtonClick = true;
                ga.eventName = "Shop:Opened";
            });
            btn.onClick.Invoke();
            GALevelProgressUtil.TrackStart(3);
            GALevelProgressUtil.TrackFail(3);
            GALevelProgressUtil.TrackComplete(4);

            Assert.Equal(2, Count("GameAnalytics event design:Shop:Opened"));
            Assert.Equal(1, Count("GameAnalytics event progression:Start:GameVer1.0:Level3:CommonGameLevel"));
            Assert.Equal(1, Count("GameAnalytics event progression:Fail:GameVer1.0:Level3:CommonGameLevel"));
            Assert.Equal(1, Count("GameAnalytics event progression:Complete:GameVer1.0:Level4:CommonGameLevel"));
        }

        ShareGifManager BuildShareScene(RenderTexture ss = null, Action more = null)
        {
            ShareGifManager share = null;
            Scene(() =>
            {
                more?.Invoke();
                Add<Recorder>("Recorder");
                share = Add<ShareGifManager>("ShareGifManager");
                Set(share, "renderTextureSS", ss);
                Set(share, "processingTxt", Add<Text>("ProcessingText"));
                Set(share, "progressBar", Add<Slider>("ProgressBar"));
            });
            return share;
        }

        [Fact]
        public void RecordingKeepsTheLastGoodClip()
        {
            ShareGifManager share = BuildShareScene();
            Recorder recorder = UnityEngine.Object.FindObjectOfType<Recorder>();
            Func<AnimatedClip> clip = () => (AnimatedClip)typeof(ShareGifManager).GetField("clip", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(share);

            share.Record(ShareGifManager.RECORDING_TYPE.LOW_HEALTH);
            EngineHost.Run(1f);
            share.StopRecording();
            Assert.Equal(1f, clip().Length, 2);

            share.Record();
            share.StopRecording();
            Assert.Equal(1f, clip().Length, 2);

            // Leaving danger while winning soon keeps the recording going.
            share.Record(ShareGifManager.RECORDING_TYPE.WINNING_SOON);
            share.Record(ShareGifManager.RECORDING_TYPE.LOW_HEALTH);
            share.StopRecording(ShareGifManager.RECORDING_TYPE.NO_LONGER_DYING);
            Assert.True(Gif.IsRecording(recorder));
            AssertNoExceptions();
        }

        [Fact]
        public void ScreenshotIsRenderedSavedPreviewedAndShared()
        {
            var ss = new RenderTexture(16, 9, 24);
            RawImage preview = null;
            ShareGifManager share = BuildShareScene(ss, () =>
            {
                Camera cam = Add<ScreenshotCamera>("ScreenshotCamera").camera;
                cam.targetTexture = ss;
                cam.backgroundColor = new Color(1, 0, 0);
                preview = Add<ScreenshotPreviewArea>("Preview").GetComponent<RawImage>();
            });

            share.CaptureScreenshot(0);
            EngineHost.Run(0.1f);
            share.SetupAndProcess();
            string path = Path.Combine(Application.persistentDataPath, "ZH4GameplaySS.png");
            byte[] png = File.ReadAllBytes(path);
            Assert.Equal(((Texture2D)preview.texture).EncodeToPNG(), png);
            Assert.Equal(16, preview.texture.width);
            // The first pixel of the IDAT data (after the row's filter byte) is the camera's red.
            var pixels = new MemoryStream();
            new ZLibStream(new MemoryStream(png, 41, png.Length - 41), CompressionMode.Decompress).CopyTo(pixels);
            Assert.Equal(new byte[] { 0, 255, 0, 0 }, pixels.ToArray().Take(4));

            share.ProcessUploadShare();
            Assert.Equal(Path.Combine(Application.persistentDataPath, "shareImg.png"), MobileNativeShare.LastSharedPath);
            Assert.Equal(png, File.ReadAllBytes(MobileNativeShare.LastSharedPath));
            File.Delete(MobileNativeShare.LastSharedPath);
            share.ProcessUploadShare();
            Assert.True(File.Exists(MobileNativeShare.LastSharedPath));
            Assert.Equal(2, Count("GameAnalytics event design:Sharing:ShareButtonClicked"));
            AssertNoExceptions();
        }

        [Fact]
        public void FailedOrTimedOutUploadAsksToTryAgain()
        {
            ShareGifManager share = BuildShareScene();
            Text processing = GameObject.Find("ProcessingText").GetComponent<Text>();

            share.UploadGIFToGiphy();
            EngineHost.Step();
            Assert.Equal("Fail - Try Again", processing.text);

            // An upload that never answers times out after 3 s of real time, also while paused.
            processing.text = "";
            GameObject.Find("[PluginDriver]").SetActive(false);
            Time.timeScale = 0f;
            share.UploadGIFToGiphy();
            EngineHost.Run(2.9f);
            Assert.Equal("", processing.text);
            EngineHost.Run(0.2f);
            Assert.Equal("Fail - Try Again", processing.text);
            Assert.Equal(1, Count("Upload fail - Timeout"));
            Assert.Equal(1, Count("GameAnalytics event design:Sharing:OnGiphyUploadFailedTimeout"));
            AssertNoExceptions();
        }
    }
}
