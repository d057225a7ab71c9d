// The engine's part of the start: what the game's scene files and prefabs hold, as blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using EasyMobile;
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Registers the scenes "Boot" (persistent singletons), "MainMenu" and the maps mapA, mapB, mapC, and the prefabs
/// the game loads by name: level layouts by spawn sequence id, weapons by prefab name, enemy skins by enemy type.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every object made through Prefab lands in this set, and Child tests a parent's root against
    /// it to decide whether a new child becomes part of a prefab or an ordinary scene object.
    /// </summary>
    static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();
    /// <summary>
    /// Built once in Register and handed out by Map to the map's GameController, Player and
    /// ZombieController, so Map relies on Register having run first.
    /// </summary>
    static GameObject human, dog, bat, protectTarget, grenade;

    /// <summary>Call after EngineHost.Reset.</summary>
    public static void Register()
    {
        // Emptying the set first keeps prefabs from an earlier Register from making Child treat
        // later children as prefab parts.
        prefabs.Clear();
        // Each id gets the same three-group layout from Layout and is registered as a resource
        // under that id.
        foreach (string id in new[] { "mapA_level1", "mapA_level2", "mapB_level3", "mapB_level4", "mapC_level5", "mapC_level6", "mapA_endless1", "mapB_endless1", "mapC_endless1" })
            EngineHost.AddResource(id, Layout(id));
        foreach (string weapon in new[] { "pistol", "rifle" })
            EngineHost.AddResource(weapon, Fill(Prefab(weapon).AddComponent<WeaponBehavior>()).gameObject);
        foreach (string type in new[] { "walker", "brute", "dog", "bat" })
            EngineHost.AddResource(type, Skin(type));
        // Walk and run speeds per enemy kind; for the human, Enemy also sets crawl speed to half
        // the walk speed, so 2 gives 1.
        human = Enemy<HumanoidController>("human", 2f, 4f);
        dog = Enemy<DogController>("dog", 2.5f, 5f);
        bat = Enemy<BatController>("bat", 2f, 3.5f);
        protectTarget = Prefab("ProtectTarget");
        protectTarget.AddComponent<ProtectObject>();
        grenade = Prefab("Grenade");
        // The rigidbody and the 0.1 sphere collider give the grenade a physics body; Fill touches
        // only object fields, so the two numbers set below are not overwritten.
        grenade.AddComponent<Rigidbody>();
        grenade.AddComponent<SphereCollider>().radius = 0.1f;
        Grenade g = Fill(grenade.AddComponent<Grenade>());
        g.dmgradius = 4f;
        g.fusetime = 2f;

        // These names are the ones Program's Boot loads, first "Boot" and then "MainMenu".
        EngineHost.RegisterScene("Boot", Boot);
        EngineHost.RegisterScene("MainMenu", MainMenu);
        // The three maps share one builder, so each map scene gets the same content.
        foreach (string map in new[] { "mapA", "mapB", "mapC" })
            EngineHost.RegisterScene(map, Map);
    }

    static void Boot()
    {
        // AddComponent(Type) returns a Component, but Fill reads fields from the runtime type, so
        // each singleton's own fields are filled.
        foreach (Type t in new[] { typeof(GameData), typeof(PlayingData), typeof(TimeScaleManager), typeof(LoadingManager), typeof(AdManager), typeof(Warmup) })
            Fill(new GameObject(t.Name).AddComponent(t));
        SpawnPool pool = new GameObject("EnemiesPool").AddComponent<SpawnPool>();
        pool.poolName = "Enemies";
        // Called on the component, this keeps the pool's whole GameObject across scene loads.
        Object.DontDestroyOnLoad(pool); // the pool's "Dont Destroy On Load" option
    }

    static void MainMenu()
    {
        // Fill supplies the menu's panels as hidden-or-shown children, which the lines below then
        // use.
        MainMenuNew menu = Fill(new GameObject("MainMenu").AddComponent<MainMenuNew>());
        // All three panels start hidden; GameObject.Find sees only active objects, so Program's
        // betaMsgPanel check succeeds only if the menu shows that panel itself.
        foreach (GameObject panel in new[] { menu.levelSelectPanel, menu.equipmentSelectPanel, menu.betaMsgPanel })
            panel.SetActive(false);
        // Listeners run in the order added, so AcceptBetaMessage runs before the panel swap back
        // to the main menu.
        Button accept = Child(menu.betaMsgPanel, "AcceptButton").AddComponent<Button>();
        accept.onClick.AddListener(menu.AcceptBetaMessage);
        accept.onClick.AddListener(() => { menu.betaMsgPanel.SetActive(false); menu.mainMenuPanel.SetActive(true); });
        // The button names match what Program.Begin builds from the mode argument, for example
        // "arcade" becomes "ArcadeButton".
        Set(ModeButton<SelectGameModeButton>(menu, "ArcadeButton"), "gameMode", GameController.GameMode.ARCADE);
        Set(ModeButton<SelectGameModeButton>(menu, "EndlessButton"), "gameMode", GameController.GameMode.ENDLESS);
        Set(ModeButton<SetGameMode>(menu, "AdventureButton"), "modeToSet", GameController.GameMode.ADVENTURE, "triggerOnButtonClick", true);
        // One button per area, named after the enum value, which is what Program.Begin clicks for
        // endless, for example "CITY_RUIN".
        foreach (WorldMapAreaSelectedEvent.AREA area in Enum.GetValues(typeof(WorldMapAreaSelectedEvent.AREA)))
        {
            WorldMapAreaButton b = Set(Make<WorldMapAreaButton>(area.ToString()), "area", area);
            b.gameObject.AddComponent<Button>().onClick.AddListener(b.OnClick);
        }

        // The shop: armor with its gem offers, active skills, grenades.
        GetMoreGemSubPanel moreGem = Make<GetMoreGemSubPanel>("GetMoreGemSubPanel", false);
        // Set runs before Fill, so the fields given here count as set and Fill leaves them alone;
        // the same order is used for every Fill(Set(...)) below.
        BuyGoldWithGemSubPanel buyGold = Fill(Set(Make<BuyGoldWithGemSubPanel>("BuyGoldWithGemSubPanel", false), "getMoreGemSubPanel", moreGem));
        Click(buyGold.gameObject, "BuyGoldButton", buyGold.BuyButton);
        // The armor panel shares the same hidden gem-offer panel as the gold offer.
        ArmorPanel armor = Fill(Set(Make<ArmorPanel>("ArmorPanel"), "buyGoldWithGemSubPanel", buyGold, "getMoreGemSubPanel", moreGem));
        ((Button)Get(armor, "armorbtn")).onClick.AddListener(armor.RepairArmor);
        ((Button)Get(armor, "uparmorbtn")).onClick.AddListener(armor.UpgradeArmor);
        // This panel's field takes the gem panel's GameObject, not the component the other panels
        // get.
        ActiveSkillSelectPanel skills = Fill(Set(Make<ActiveSkillSelectPanel>("ActiveSkillSelectPanel"), "getMoreGemSubPanel", moreGem.gameObject));
        ((GameObject)Get(skills, "equipbtn")).AddComponent<Button>().onClick.AddListener(skills.EquipButton);
        ((GameObject)Get(skills, "purchasebtn")).AddComponent<Button>().onClick.AddListener(skills.PurchaseButton);
        // Left and right buttons page through the skills.
        Click(skills.gameObject, "LeftButton", skills.LeftButton);
        Click(skills.gameObject, "RightButton", skills.RightButton);
        Fill(Make<MasterCanvas>("MasterCanvas")).moreGoldPanel.SetActive(false);
        Fill(Make<ShopPanel>("ShopPanel"));
        GrenadePanelOld grenades = Fill(Make<GrenadePanelOld>("GrenadePanelOld"));
        // CreateDelegate binds by method name, so n = 5 binds Buy5Grenades; a missing method of
        // that name makes CreateDelegate throw.
        foreach (int n in new[] { 1, 5, 10, 50 })
            Click(grenades.gameObject, "Buy" + n + "GrenadesButton", (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), grenades, "Buy" + n + "Grenades"));
        WeaponPreview preview = Fill(Make<WeaponPreview>("WeaponPreview"));
        // The weapon models are kept as parallel key and value lists, so entry i of keys names
        // entry i of values.
        StringToGameObject models = (StringToGameObject)Get(preview, "weapons");
        foreach (string weapon in new[] { "weapon1", "weapon2" })
        {
            models.keys.Add(weapon);
            // Each model sits under the preview's rotator, which Fill made as a child of the
            // preview.
            models.values.Add(Child((GameObject)Get(preview, "rotator"), weapon));
        }
        CalculateGem calculate = Fill(Make<CalculateGem>("CalculateGem"));
        Click(calculate.gameObject, "CalculateButton", calculate.OnClick);

        // Achievements: the tracker (kept across scenes) builds its rows from the row prefab; claiming pops up the amount.
        AchievementSinglePanelItem row = Fill(Prefab("AchievementRow").AddComponent<AchievementSinglePanelItem>());
        ((Button)Get(row, "claimbtn")).onClick.AddListener(row.ClaimReward);
        // The tracker builds its rows from this row prefab.
        AchievementTracker tracker = Fill(Set(Make<AchievementTracker>("AchievementTracker"), "achprefab", row.gameObject));
        GameObject popup = (GameObject)Get(tracker, "claimpopup");
        // The claim popup starts hidden and holds its own close button.
        popup.SetActive(false);
        Click(popup, "ClosePopupButton", () => popup.SetActive(false));
        Fill(Make<AchievementIndicator>("AchievementIndicator"));

        // Daily reward, music, rewards for videos, the page, ads and the offerwall.
        DailyRewards daily = Fill(Make<DailyRewards>("DailyRewards"));
        // The daily reward panel starts hidden, with its claim button inside it.
        GameObject dailyPanel = (GameObject)Get(daily, "panel");
        dailyPanel.SetActive(false);
        Click(dailyPanel, "ClaimDailyRewardButton", daily.ClaimReward);
        // These references sit under the scene panel, so their placeholders are scene objects, not
        // prefab parts.
        Fill(Child(dailyPanel, "ClaimDailyRewardReferences").AddComponent<ClaimDailyRewardReferences>());
        Make<AutoPopupDailyReward>("AutoPopupDailyReward");
        Make<PlaylistController>("PlaylistController");
        Make<SetBgmVolume>("SetBgmVolume");
        Make<FreeRewardVideoManager>("FreeRewardVideoManager");
        // The video reward panel starts hidden.
        Fill(Make<FreeRewardVideoUI>("FreeRewardVideoUI")).panel.SetActive(false);
        // The watch button gets a Button component but no listener here.
        Child(Fill(Make<FreeRewardVideoButton>("FreeRewardVideoButton")).activeObj, "WatchVideoButton").AddComponent<Button>();
        // The popup is an inactive bare object; Make returns the Transform every GameObject
        // already has, so only its GameObject is used.
        FacebookFreeRewardButton facebook = Set(Make<FacebookFreeRewardButton>("FacebookFreeRewardButton"), "facebookFreeRewardPopup", Make<Transform>("FacebookFreeRewardPopup", false).gameObject);
        facebook.gameObject.AddComponent<Button>().onClick.AddListener(facebook.OnClick);
        SponsorUs sponsor = Fill(Make<SponsorUs>("SponsorUs"));
        Click(sponsor.activeObj, "SponsorUsButton", sponsor.DoShow);
        Make<TapjoyManager>("TapjoyManager");
        Button offerwall = Make<Button>("OfferwallButton");
        // The button is tied to the offerwall placement.
        offerwall.gameObject.AddComponent<TapjoyButtonClick>().whichPlacement = TapjoyManager.PLACEMENT.OFFERWALL;
        Child(offerwall.gameObject, "TapjoyCheckForIncomingReward").AddComponent<TapjoyCheckForIncomingReward>().doOnClick = true;
        // The endpoint runner's ep field gets its own endpoint object.
        Set(Make<GameOpenEndpointRunner>("GameOpenEndpointRunner"), "ep", Make<TapjoyEndPointHere>("GameOpenEndpoint"));
    }

    /// <summary>A main menu button choosing the mode, and reporting the click to analytics.</summary>
    static T ModeButton<T>(MainMenuNew menu, string name) where T : Component
    {
        // mainMenuPanel is the child Fill placed when the menu was made, so the mode buttons end
        // up inside the main menu panel.
        GameObject b = Child(menu.mainMenuPanel, name);
        b.AddComponent<Button>();
        GADesignEvent ga = b.AddComponent<GADesignEvent>();
        ga.sendOnButtonClick = true;
        // The analytics event name joins the button name, for example "MainMenu:ArcadeButton".
        ga.eventName = "MainMenu:" + name;
        // The mode component is returned so that the caller's Set writes its mode field on it.
        return b.AddComponent<T>();
    }

    static void Map()
    {
        // The tag is set in the object initializer, before the camera component is added.
        ScreenshotCamera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<ScreenshotCamera>();
        camera.gameObject.AddComponent<Recorder>();
        // This 32 by 18 texture with a 24-bit depth buffer is the one ShareGifManager receives
        // further down.
        camera.camera.targetTexture = new RenderTexture(32, 18, 24);
        GameObject ground = new GameObject("Ground");
        // A 1-high box centred at y -0.5 has its top at y 0, the height of the layout points, and
        // spans 100 each way.
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        GameEnvironment env = new GameObject("GameEnvironment").AddComponent<GameEnvironment>();
        // The level to use when the environment does not find the requested one.
        env.defaultLevelToUseIfNotFound = 1;
        // The protect point is 4 ahead of the environment along z.
        env.protectPoint = Child(env.gameObject, "ProtectPoint", new Vector3(0, 0, 4)).transform;
        // LoadingManager.Instance comes from the Boot scene, so a map must load after Boot.
        Set(new GameObject("GameController").AddComponent<GameController>(), "protectTargetPrefab", protectTarget, "loadingManager", LoadingManager.Instance);
        Player player = new GameObject("Player").AddComponent<Player>();
        player.grenadePrefab = grenade;
        // The chain Player, then Gun with FPSController, then Weapons with PlayerWeapons.
        Child(Child(player.gameObject, "Gun").AddComponent<FPSController>().gameObject, "Weapons").AddComponent<PlayerWeapons>();
        new GameObject("WeaponController").AddComponent<WeaponController>();
        Set(new GameObject("ZombieController").AddComponent<ZombieController>(), "humanPrefab", human, "dogPrefab", dog, "batPrefab", bat);

        GameUi ui = new GameObject("GameUi").AddComponent<GameUi>();
        // Each panel is a hidden child of the UI, filled with placeholders.
        BuyAmmoPanel buy = Panel<BuyAmmoPanel>(ui, "buyAmmoPanel");
        WatchVideoPreventDeath revive = Panel<WatchVideoPreventDeath>(ui, "watchVideoPreventDeathPanel");
        GameOverPanel gameOver = Panel<GameOverPanel>(ui, "gameOverPanel");
        // Wiring the panels before Fill(ui) stops Fill from making second copies of them; the
        // pause panel is a bare hidden child.
        Set(ui, "rankUpPanel", Panel<RankUpBeforeGameOver>(ui, "rankUpPanel").gameObject, "gameOverPanel", gameOver.gameObject,
            "buyAmmoPanel", buy.gameObject, "watchVideoPreventDeathPanel", revive.gameObject, "pausePanel", Child(ui.gameObject, "pausePanel", default, false));
        Fill(ui);
        // These names are what Program's Act clicks once GameObject.Find sees the active
        // buyAmmoPanel.
        Click(buy.gameObject, "BuyBulletsButton", buy.BuyBullets);
        Click(buy.gameObject, "CloseAmmoPanelButton", () => buy.gameObject.SetActive(false));
        // A toggle's click flips it, then calls its handler.
        foreach (var (field, handler) in new (string, UnityAction)[] { ("autoBuyBullet", buy.ClickAutoBuyBullets), ("autoBuyGrenade", buy.ClickAutoBuyGrenades) })
        {
            // The toggles are the placeholders Panel's Fill gave the ammo panel.
            Toggle toggle = (Toggle)Get(buy, field);
            // Each loop pass has its own toggle and handler variables, so each lambda flips its
            // own toggle before calling its handler.
            toggle.gameObject.AddComponent<Button>().onClick.AddListener(() => { toggle.isOn = !toggle.isOn; handler(); });
        }
        // watchvideobtn and paydiabtn are the Buttons Fill placed on the revive panel.
        revive.watchvideobtn.onClick.AddListener(revive.WatchYes);
        revive.paydiabtn.onClick.AddListener(revive.PayDiamonds);
        Child(revive.gameObject, "NoButton").AddComponent<Button>().onClick.AddListener(revive.WatchNo);

        foreach (Type t in new[] { typeof(HealthBarManager), typeof(CanvasFXManager), typeof(EffectsManager), typeof(ObjectiveIndicator), typeof(BoneTransformManager), typeof(HideAdBanner) })
            Fill(new GameObject(t.Name).AddComponent(t));
        ((GameObject)Get(Fill(Make<InfoDisplay>("InfoDisplay")), "panel")).SetActive(false);
        RatingPanel rating = Fill(Make<RatingPanel>("RatingPanel"));
        rating.window.SetActive(false);
        // Rate and Later both only close the window; Program clicks Later whenever it is active.
        Click(rating.window, "RateButton", rating.Close);
        Click(rating.window, "LaterButton", rating.Close);

        // The share screen: entering it takes the screenshot the camera rendered into the texture.
        ShareGifManager share = Fill(Set(Make<ShareGifManager>("ShareGifManager"), "renderTextureSS", camera.camera.targetTexture));
        // The share screen starts hidden, so its enable listener runs only after the game over
        // panel's ShareScreenButton activates it.
        GameObject screen = Child(ui.gameObject, "ShareScreen", default, false);
        screen.AddComponent<ActionOnCondition>().DoOnEnable.AddListener(share.SetupAndProcess);
        Child(screen, "ScreenshotPreviewArea").AddComponent<ScreenshotPreviewArea>();
        Child(screen, "ClipPlayerUI").AddComponent<ClipPlayerUI>();
        Click(screen, "ShareButton", share.ProcessUploadShare);
        Click(screen, "UploadButton", share.UploadGIFToGiphy);
        Click(screen, "CloseShareScreenButton", () => screen.SetActive(false));
        Click(gameOver.gameObject, "ShareScreenButton", () => screen.SetActive(true));
    }

    /// <summary>A scene object with the component, shown or hidden.</summary>
    static T Make<T>(string name, bool active = true) where T : Component
    {
        // The object is activated or hidden before the component is added, so a hidden object's
        // component is added while inactive.
        GameObject g = new GameObject(name);
        g.SetActive(active);
        // GetComponent comes first because some requested types, such as Transform, already exist
        // on every GameObject and cannot be added again.
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    /// <summary>A button under the parent whose click calls the handler.</summary>
    static void Click(GameObject parent, string name, UnityAction onClick) => Child(parent, name).AddComponent<Button>().onClick.AddListener(onClick);

    /// <summary>
    /// A hidden child of the parent that carries the component, filled with placeholders.
    /// </summary>
    static T Panel<T>(Component parent, string name) where T : Component => Fill(Child(parent.gameObject, name, default, false).AddComponent<T>());

    /// <summary>Each child is a move group (its move point), 12 apart; their children are three spawn points 4 to 6 ahead.</summary>
    static GameObject Layout(string id)
    {
        // Groups g = 1 to 3 sit at z 0, 12 and 24; spawn point s lies at local x -3, 0, 3 and z 4,
        // 5, 6, so SpawnPoint21 ends up at (-3, 0, 16).
        GameObject root = Prefab(id);
        root.AddComponent<LevelDesign>();
        for (int g = 1; g <= 3; g++)
        {
            GameObject group = Child(root, "MovePoint" + g, new Vector3(0, 0, 12 * (g - 1)));
            for (int s = 1; s <= 3; s++)
                Child(group, "SpawnPoint" + g + s, new Vector3(3 * (s - 2), 0, 3 + s));
        }
        return root;
    }

    /// <summary>An enemy model: animator states the controllers drive (the attack state raises its hit at 30%), head and body hit zones.</summary>
    static GameObject Skin(string type)
    {
        // Every enemy type registered in Register gets this same skin.
        GameObject s = Prefab(type);
        Animator anim = s.AddComponent<Animator>();
        anim.AddState("Death", "IsDead", 2f);
        anim.AddState("Attack", "IsAttacking", 0.8f, new BlendTreeAttackStateNotifier
        {
            blendValueID = "ATTACK_STYLE",
            marks = new[] { new BlendTreeAttackStateNotifier.BlendTreeTimeMark { blendValueMark = 0f, playbackTimeMark = 0.3f } }
        });
        anim.AddState("Hurt", "Hurt", 0.3f);
        // The four movement states each use a parameter named "Is" plus the state, for example
        // IsRunning.
        foreach (string move in new[] { "Running", "Walking", "Crawling", "Planking" })
            anim.AddState(move, "Is" + move, 1f);
        anim.AddState("Idle", null, 1f);
        s.AddComponent<RootMotionProxy>();
        s.AddComponent<DissolveController>();
        s.AddComponent<DissolveSmokeEffect>().smoke = Child(s, "Smoke");
        ShadowPositionToGround shadow = s.AddComponent<ShadowPositionToGround>();
        shadow.trans = Child(s, "Shadow").transform;
        shadow.shadowRenderer = shadow.trans.gameObject.AddComponent<MeshRenderer>();
        // The shadow follows the skin root's x and z.
        shadow.takeXZPositionFromTarget = s.transform;
        Child(s, "Mesh").AddComponent<SkinnedMeshRenderer>();
        // The head sphere spans local y 1.45 to 1.95 and the body box spans 0.4 to 1.6, so the two
        // overlap between 1.45 and 1.6.
        GameObject head = Child(s, "Head", new Vector3(0, 1.7f, 0)), body = Child(s, "Body", new Vector3(0, 1f, 0));
        head.AddComponent<ZombieHead>();
        head.AddComponent<SphereCollider>().radius = 0.25f;
        body.AddComponent<ZombieBody>();
        body.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.2f, 0.4f);
        // An empty marker 1.5 below the root.
        Child(s, "DeathTransform", new Vector3(0, -1.5f, 0));
        return s;
    }

    /// <summary>A pooled enemy: its controller kind (with NavMeshAgent) and Enemy; dead hit zones go to the Ignore Raycast layer.</summary>
    static GameObject Enemy<T>(string name, float walkSpeed, float runSpeed) where T : GenericController
    {
        GameObject e = Prefab(name);
        T controller = e.AddComponent<T>();
        e.AddComponent<Enemy>().healthBarOffset = new Vector3(0, 2.2f, 0);
        // The factory is a child of the enemy prefab, so it is a prefab part too.
        Set(controller, "factory", Child(e, "Factory").AddComponent<GameObjectFactory>());
        // The speeds are written into the object held in the controller's properties field, found
        // by name.
        Set(Get(controller, "properties"), "walkSpeed", walkSpeed, "runSpeed", runSpeed, "attackSpeedMultiplier", 1f);
        if (controller is HumanoidController) Set(Get(controller, "properties"), "crawlSpeed", walkSpeed / 2);
        // Layer index 2 is Unity's built-in Ignore Raycast layer; defaultLayer is left at a fresh
        // SingleUnityLayer.
        Set(Get(controller, "model"), "ignoreRaycastLayer", Set(new SingleUnityLayer(), "m_LayerIndex", 2), "defaultLayer", new SingleUnityLayer());
        return e;
    }

    static GameObject Prefab(string name)
    {
        // Every prefab is recorded in the set, so Child can recognise its descendants.
        GameObject p = EngineHost.CreatePrefab(name);
        prefabs.Add(p);
        return p;
    }

    /// <summary>A child object: part of the prefab when the parent belongs to one, else a scene object.</summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition = default, bool active = true)
    {
        // The test uses the root, so a grandchild such as SpawnPoint11 under MovePoint1 under
        // mapA_level1 still counts as a prefab part.
        GameObject c = prefabs.Contains(parent.transform.root.gameObject) ? EngineHost.CreatePrefab(name) : new GameObject(name);
        // Passing false keeps the local transform, which the next line then sets to the given
        // offset.
        c.transform.SetParent(parent.transform, false);
        c.transform.localPosition = localPosition;
        // Active state is applied last.
        c.SetActive(active);
        return c;
    }

    /// <summary>
    /// Gives a component's unset serialized GameObject and component fields blank placeholders named after the field
    /// (children; prefabs for fields named like prefabs; arrays get three), filled the same way.
    /// </summary>
    public static T Fill<T>(T c) where T : Component
    {
        // The walk climbs base classes up to MonoBehaviour, or to the end of the chain for other
        // components; DeclaredOnly makes each field come up once, on its declaring type.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool array = f.FieldType.IsArray;
                Type et = array ? f.FieldType.GetElementType() : f.FieldType;
                // Only fields the inspector would show are handled: public or SerializeField, not
                // HideInInspector, of a concrete GameObject or Component type, or an array of one.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || et.IsAbstract
                    || !(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)))
                    continue;
                object v = f.GetValue(c);
                // An object field already set, or an array with at least one element, is left as
                // it is.
                if (array ? (v as Array)?.Length > 0 : (Object)v != null)
                    continue;
                // Arrays get three elements and single fields one.
                Array made = Array.CreateInstance(et, array ? 3 : 1);
                for (int i = 0; i < made.Length; i++)
                {
                    // A field named "bulletPrefab" becomes a prefab of that name; an array field
                    // "slots" becomes children slots0, slots1, slots2.
                    GameObject g = f.Name.ToLower().Contains("prefab") ? Prefab(f.Name) : Child(c.gameObject, array ? f.Name + i : f.Name);
                    // A Transform slot takes the object's own transform, because one cannot be
                    // added; other component types are added and filled in turn.
                    made.SetValue(et == typeof(GameObject) ? g : et == typeof(Transform) ? g.transform : Fill(g.AddComponent(et)), i);
                }
                f.SetValue(c, array ? made : made.GetValue(0));
            }
        return c;
    }

    static FieldInfo Field(object o, string name)
    {
        FieldInfo f = null;
        // GetField without DeclaredOnly does not return private fields of base classes, so the
        // search moves up one type at a time until some type declares the name.
        for (Type t = o.GetType(); f == null; t = t.BaseType)
            f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return f;
    }

    static object Get(object o, string field) => Field(o, field).GetValue(o);

    /// <summary>Sets serialized fields (private ones too) by name/value pairs, as the inspector would.</summary>
    static T Set<T>(T o, params object[] pairs)
    {
        // Arguments alternate name and value, so Set(x, "a", 1, "b", 2) sets two fields; returning
        // the object lets calls nest, as in Fill(Set(...)).
        for (int i = 0; i < pairs.Length; i += 2)
            Field(o, (string)pairs[i]).SetValue(o, pairs[i + 1]);
        return o;
    }
}
