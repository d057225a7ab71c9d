/*
 * Fetches asset bundles through RemoteResources in three scenes built in code, then checks what
 * the menu, the loader and the game scene get from them. Each test calls Scenes first: it clears
 * the cached endpoint, registers builders that wire each component's UI fields, and loads the
 * menu. The first test fetches from Bundles/Android and follows play into myscene. The second
 * points at a path with no bundles and checks the fallback to a saved manifest and the loader's
 * error.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameDataEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// RemoteResources against the placeholder bundles shipped beside the program (Bundles/Android),
    /// through the game's test scenes: MainMenuTest, then Loader, then GameTest in "myscene".
    /// </summary>
    public class RemoteResourcesTests : World
    {
        /// <summary>
        /// Assigned by the scene builders when their scene loads, so loader stays null until the
        /// loading scene is built.
        /// </summary>
        MainMenuTest menu;
        Loader loader;

        void Scenes(string filePath)
        {
            // The endpoint is built once from filePath and kept in a static for the run.
            typeof(RemoteResources).GetField("ENDPOINT_URL_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            EngineHost.RegisterScene("mainmenu", () =>
            {
                // filePath is set right after AddComponent, in the same frame, so it is in place
                // before the component's Start runs.
                new GameObject("RemoteResources").AddComponent<RemoteResources>().filePath = filePath;
                menu = new GameObject("Menu").AddComponent<MainMenuTest>();
                menu.imgWeaponPreview = new GameObject("Preview").AddComponent<Image>();
                menu.imgError = new GameObject("Error");
                menu.txtWeaponLoadDebug = new GameObject("Debug").AddComponent<Text>();
                menu.gunDisplayNames = new List<string> { "rifle" };
            });
            EngineHost.RegisterScene("loading", () =>
            {
                loader = new GameObject("Loader").AddComponent<Loader>();
                loader.sliderProgress = new GameObject("Slider").AddComponent<Slider>();
                loader.txtProgress = new GameObject("Progress").AddComponent<Text>();
                loader.txtDebug = new GameObject("Debug").AddComponent<Text>();
                loader.btnMainMenu = new GameObject("MainMenuButton").AddComponent<Button>();
                loader.btnMainMenu.gameObject.SetActive(false);
            });
            EngineHost.RegisterScene("myscene", () =>
            {
                new GameObject("GameTest").AddComponent<GameTest>();
                new GameObject("Spawner").AddComponent<SpawnPrefab>().name = "a";
            });
            SceneManager.LoadScene("mainmenu");
            EngineHost.Step();
        }

        [Fact]
        public void FetchGivesThePrefabsAndScenes()
        {
            Scenes("Bundles/Android");
            // The rifle prefab carries a WeaponInfo whose sprite the menu preview must show;
            // AddResource makes the prefab loadable by name.
            var rifle = EngineHost.CreatePrefab("rifle");
            var pic = new Sprite();
            rifle.AddComponent<WeaponInfo>().displayPic = pic;
            EngineHost.AddResource("rifle", rifle);

            menu.NextWeapon(false);
            Assert.True(EngineHost.Run(1, () => menu.imgWeaponPreview.gameObject.activeSelf));
            Assert.Same(pic, menu.imgWeaponPreview.sprite);
            // The fetched bundle names are saved in PlayerPrefs.
            Assert.Contains("rifle", PlayerPrefsX.GetStringArray("remoteresources_assetbundlenames"));

            // The installers flag the remote skins of the level's zombies and, in REMOTE map mode, the map scene.
            new GameObject("GameData").AddComponent<GameData>();
            new GameObject("PlayingData").AddComponent<PlayingData>();
            var walker = ZombieDataResource.Instance.modelSkinToUse["walker"];
            var maps = MapDataResource.Instance;
            // The resource singletons outlive this test, so the finally block restores the skin
            // name, LOCAL mode and an empty map table.
            try
            {
                walker.remotePrefabName = "zombieaa_v01";
                maps.mode = Enums.ResourceMode.REMOTE;
                maps.mapToUse["mapA"] = new MapResource { remoteSceneName = "myscene" };
                GameModeFactory.GetInstaller(GameController.GameMode.ADVENTURE).LoadRemoteResourcesIfNeeded();
                Assert.Equal(new[] { "zombieaa_v01", "myscene" }, RemoteResources.Instance.queue);
            }
            finally
            {
                walker.remotePrefabName = string.Empty;
                maps.mode = Enums.ResourceMode.LOCAL;
                maps.mapToUse.Clear();
            }
            // Cleanup clears the queue and the loaded prefabs.
            RemoteResources.Cleanup();
            Assert.False(RemoteResources.HasResourcesToFetch());
            Assert.Null(RemoteResources.GetPrefab("rifle"));

            menu.PlayGameOnClick();
            // Playing goes through the loader to myscene within 3 s; one more step lets that
            // scene's start-up run.
            Assert.True(EngineHost.Run(3, () => SceneManager.GetActiveScene().name == "myscene"));
            EngineHost.Step();
            // All 13 items are done: the status text and the slider both show completion.
            Assert.Equal("Downloading 13/13...", RemoteResources.GetCurrentFetchStatusString());
            Assert.Equal(1f, loader.sliderProgress.value);
            Assert.Equal(new[] { "Assets/Scenes/myscene.unity" }, RemoteResources.Instance.scenes);
            Assert.Equal(new Vector3(9, 0, 0), GameObject.Find("g(Clone)").transform.position);
            Assert.Equal(13, Object.FindObjectsOfType<Transform>().Count(t => t.name.EndsWith("(Clone)"))); // GameTest's 12 and SpawnPrefab's
            var a = RemoteResources.GetPrefab("a");
            RemoteResources.DisposeLoadedAssets();
            // The prefab is destroyed but the C# reference remains, so Unity's overloaded == is
            // used rather than Assert.Null.
            Assert.True(a == null);
            AssertNoExceptions();
        }

        [Fact]
        public void FetchFallsBackToTheSavedManifestThenErrs()
        {
            Scenes("Bundles/Missing");
            menu.NextWeapon(false);
            // With no bundles at that path, the error image shows within 0.2 s.
            Assert.True(EngineHost.Run(0.2f, () => menu.imgError.activeSelf));

            // A manifest saved by an earlier run (other hashes than the cached bundles'): the fetch uses it, the bundles fail.
            var names = File.ReadAllLines(Path.Combine(Application.dataPath, "Bundles/Android/Android")).Select(l => l.Split(' ')[1]).ToArray();
            PlayerPrefsX.SetStringArray("remoteresources_assetbundlenames", names);
            PlayerPrefsX.SetStringArray("remoteresources_assetbundlehash", names.Select(n => "0123456789abcdef0123456789abcdef").ToArray());
            menu.PlayGameOnClick();
            // The loader && check guards against loader being null before the loading scene
            // exists; the failure must not appear before 15.9 s and must appear within the next
            // 0.5 s.
            Assert.False(EngineHost.Run(15.9f, () => loader && loader.btnMainMenu.gameObject.activeSelf));
            Assert.True(EngineHost.Run(0.5f, () => loader.btnMainMenu.gameObject.activeSelf));
            Assert.Equal("Fail to download resources.", loader.txtProgress.text);
            // The log shows that the saved manifest was used.
            Assert.Contains("Manifest initialised - LOCAL", EngineHost.Logs);
            AssertNoExceptions();
        }
    }
}
