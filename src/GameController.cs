/*
 * Runs one round of play in the game scene. It equips the player's weapons, consumes passive
 * skills, spawns an optional protect target, tracks the ultimate skill, the survival countdown and
 * statistics, and decides victory or defeat. Start calls SetupRound, which runs Reset before
 * resetting the weapon controller, environment, player, zombies and UI. Each frame, Update counts
 * down the timers and ends the round once the enemy counter is zero after the spawn sequence ends.
 * It starts the death flow when the player or the protect target runs out of health. World events
 * feed the enemy counter and the end-of-sequence flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;
using UnityEngine.SceneManagement;
using GameDataEditor;
using DarkTonic.MasterAudio;
using GameAnalyticsSDK;

public class GameController : MonoBehaviour,
    IGameWorldEventListener<EnemyCounterChangedEvent>,
    IGameWorldEventListener<NoMoreEnemyLeftEvent>,
    IGameWorldEventListener<EndOfSpawnSequenceEvent>
{
    /// <summary>
    /// Starts true, so the first assignment of PLAYING in Reset counts as a change and sends
    /// NotGameOverEvent.
    /// </summary>
    bool isGameOver_ = true;
    public bool IsGameOver { get { return isGameOver_; } }

    public enum GameMode { ARCADE, ENDLESS, ADVENTURE };
    /// <summary>
    /// Static, so the mode chosen before the scene loads is visible here. It picks the stance in
    /// Reset, analytics in EndRound, the menu jump in NextRound and the slow-motion win flow in
    /// CheckWin.
    /// </summary>
    public static GameMode targetGameMode = GameMode.ARCADE;

    public enum GameState
    {
        PLAYING,
        DYING,
        DEFEATED,
        VICTORY
    };

    // delegate
    private delegate void Func();

    public bool isOnExit = false;
    public GDERoundData rounddat;
    ZombieController zombieController;

    // for survival game mode
    public const float survivetime = 120f,
        survivetimecritical = 30f;
    /// <summary>
    /// Counts down in Update for GameType 2 rounds; reaching zero wins the round.
    /// </summary>
    public float survivaltimer = 0.0f;

    [HideInInspector]
    public Player player;

    [SerializeField]
    private GameObject protectTargetPrefab;

    [HideInInspector]
    public ProtectObject protectTarget;

    // statistics
    public int killedcounter = 0;
    public int headshotcounter = 0;
    public int killedcoinscounter = 0;
    public int hscoinscounter = 0;

    [SerializeField]
    private LoadingManager loadingManager;

    [HideInInspector]
    public float ultimateChargeValue;
    [HideInInspector]
    public float ultimateChargeMaxValue;
    [HideInInspector]
    public float ultimateTimer;
    [HideInInspector]
    public float ultimateMaxTime;
    [HideInInspector]
    public float ultimateAmount;
    [HideInInspector]
    public GDEActiveSkillData currentUltimate;
    /// <summary>
    /// Holds the passives consumed for this round. GetPassiveAmount sums over it, so the same
    /// passive in two slots stacks.
    /// </summary>
    [HideInInspector]
    List<GDEPassiveSkillData> currentPassives;

    public bool isPaused;

    GameState state_ = GameState.PLAYING;
    /// <summary>
    /// Setting DEFEATED or VICTORY sends GameOverEvent only when the game was not already over. Any
    /// other state, DYING included, sends NotGameOverEvent only when it was over. Repeating the
    /// same kind of state sends nothing, and IsGameOver stays false while dying, so Update keeps
    /// running.
    /// </summary>
    public GameState State {
        get {
            return state_;
        }
        set {
            state_ = value;

            switch (value) {
                case GameState.DEFEATED:
                case GameState.VICTORY: {
                    if (!isGameOver_) {
                        isGameOver_ = true;
                        GameWorldEvent<GameOverEvent>.Send(this, new GameOverEvent());
                    }

                    break;
                }
                default: {
                    if (isGameOver_) {
                        isGameOver_ = false;
                        GameWorldEvent<NotGameOverEvent>.Send(this, new NotGameOverEvent());
                    }

                    break;
                }
            }
        }
    }

    static GameController instance_ = null;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached in a static field. Unity's overloaded
    /// equality treats a destroyed controller as null, so a new scene's controller is found again.
    /// </summary>
    public static GameController Instance {
        get {
            if (instance_ == null) {
                instance_ = FindObjectOfType<GameController>();
            }

            return instance_;
        }
    }

    /// <summary>
    /// Set from EnemyCounterChangedEvent. It starts at zero, so the win check in Update also needs
    /// isEndOfSpawnSequence.
    /// </summary>
    int enemyLeft;
    bool isNoMoreEnemyLeft;
    bool isEndOfSpawnSequence;

    void Start() {
        RankUpBeforeGameOver.rankupthisgame = false;
        SetupRound();
    }

    void OnEnable()
    {
        // Each subscription is paired with a removal in OnDisable, so a disabled controller
        // receives no events.
        GameWorldEvent<EnemyCounterChangedEvent>.AddListener(this);
        GameWorldEvent<NoMoreEnemyLeftEvent>.AddListener(this);
        GameWorldEvent<EndOfSpawnSequenceEvent>.AddListener(this);
    }

    void OnDisable()
    {
        GameWorldEvent<EnemyCounterChangedEvent>.RemoveListener(this);
        GameWorldEvent<NoMoreEnemyLeftEvent>.RemoveListener(this);
        GameWorldEvent<EndOfSpawnSequenceEvent>.RemoveListener(this);
    }

    /// <summary>
    /// Runs before Start, so the ultimate's limits are loaded before Reset and Update use them.
    /// With no stored active skill, currentUltimate stays null and the max charge stays 0, which is
    /// what GrantUltCharge clamps to.
    /// </summary>
    void Awake() {
        zombieController = FindObjectOfType<ZombieController>();
        player = FindObjectOfType<Player>();
        string activeSkillKey = PlayerPrefs.GetString("activeskill", string.Empty);
        if (activeSkillKey != string.Empty) {
            currentUltimate = GameData.Instance.GetActiveSkillData(activeSkillKey);
            ultimateChargeMaxValue = currentUltimate.ChargeMaxValue;
            ultimateMaxTime = currentUltimate.Duration;
            ultimateAmount = currentUltimate.Amount;
        }

        currentPassives = new List<GDEPassiveSkillData>();
    }
    void OnDestroy() {
        GameWorld.Reset();
    }

    /// <summary>
    /// Decrements the count stored under the key plus _available and records the skill for this
    /// round; a count of 3 becomes 2.
    /// </summary>
    void ConsumePassive(string passiveskillkey) {
        int available = PlayerPrefs.GetInt(passiveskillkey + "_available", 0);
        PlayerPrefs.SetInt(passiveskillkey + "_available", available - 1);
        currentPassives.Add(GameData.Instance.GetPassiveSkillData(passiveskillkey));
    }

    void Reset() {
        switch(targetGameMode) {
            case GameMode.ADVENTURE: {
                WeaponController.Instance.stance = WeaponController.STANCE.MOVEMENT;
                break;
            }
            case GameMode.ARCADE:
            case GameMode.ENDLESS: {
                WeaponController.Instance.stance = WeaponController.STANCE.COMBAT;
                break;
            }
            default: {
                Debug.LogError("Unhandled game mode @ GameController.Reset(), will default to COMBAT stance : GameMode is " + targetGameMode);
                break;
            }
        }

        protectTarget = null;
        // Initialize the protect target if needed
        rounddat = GameData.Instance.GetRoundData(GameEnvironment.RoundId);
        // Only ENDLESS rounds get a protect target, spawned at the environment's protect point.
        // Other rounds keep it null, and the defeat check in Update then ignores it.
        if (rounddat.GameType == (int)GameController.GameMode.ENDLESS) {
            GameObject obj = Instantiate(protectTargetPrefab, GameEnvironment.Instance.protectPoint.position, Quaternion.identity);

            protectTarget = obj.GetComponent<ProtectObject>();
        }

        // Rounds with GameType 2 start the survival countdown at 120 seconds.
        if (rounddat.GameType == 2) {
            survivaltimer = survivetime;
        }

        TimeScaleManager.Instance.SetTimeScale(1.0f, "GameTimeWarp", -1.0f);

        killedcounter=0; headshotcounter=0;
        killedcoinscounter=0; hscoinscounter=0;

        State = GameState.PLAYING;
        ultimateChargeValue = 0.0f;
        ultimateTimer = 0.0f;
        // bug fix : if the game ended during active skill
        GameUi.Instance.ActiveSkillEffect(new Color(0.0f, 0.0f, 0.0f), false);
        // Each filled slot is consumed once here, then all three slots are emptied, so a later
        // Reset consumes nothing unless they are set again.
        currentPassives.Clear();
        string passiveSkillKey = PlayerPrefs.GetString("passiveskill1", string.Empty);
        if (passiveSkillKey != string.Empty) {
            ConsumePassive(passiveSkillKey);
        }

        passiveSkillKey = PlayerPrefs.GetString("passiveskill2", string.Empty);
        if (passiveSkillKey != string.Empty) {
            ConsumePassive(passiveSkillKey);
        }

        passiveSkillKey = PlayerPrefs.GetString("passiveskill3", string.Empty);
        if (passiveSkillKey != string.Empty) {
            ConsumePassive(passiveSkillKey);
        }
        PlayerPrefs.SetString("passiveskill1", string.Empty);
        PlayerPrefs.SetString("passiveskill2", string.Empty);
        PlayerPrefs.SetString("passiveskill3", string.Empty);

        // fix for incorrect weapon loaded in new patch
        string weapon1Key = PlayerPrefs.GetString("weapon1", string.Empty);
        string weapon2Key = PlayerPrefs.GetString("weapon2", string.Empty);
        int lastWeaponSlot = PlayerPrefs.GetInt("lastactiveweaponslot", 1);

        bool bothWeaponExist = weapon1Key != string.Empty && weapon2Key != string.Empty;
        bool neitherWeaponExist = weapon1Key == string.Empty && weapon2Key == string.Empty;
        // oneWeaponExist is true whenever the two keys are not both set, which includes the case
        // where neither is. In that case both inner checks fail and the default block below
        // applies. For example, weapon1 A with weapon2 empty makes A the main weapon and stores
        // slot 1.
        bool oneWeaponExist = !bothWeaponExist;

        GDEWeaponData mainWeapon = null;
        GDEWeaponData secondaryWeapon = null;

        if (bothWeaponExist) {
            // Example: keys A and B with last slot 2 make B the main weapon and A the secondary.
            if (lastWeaponSlot == 1) {
                mainWeapon = GameData.Instance.GetWeaponData(weapon1Key);
                secondaryWeapon = GameData.Instance.GetWeaponData(weapon2Key);
            }

            if (lastWeaponSlot == 2) {
                mainWeapon = GameData.Instance.GetWeaponData(weapon2Key);
                secondaryWeapon = GameData.Instance.GetWeaponData(weapon1Key);
            }
        }

        if (oneWeaponExist) {
            if (weapon1Key != string.Empty) {
                // weapon 1 exists, weapon 2 doesnt exist
                mainWeapon = GameData.Instance.GetWeaponData(weapon1Key);
                secondaryWeapon = null;
                PlayerPrefs.SetInt("lastactiveweaponslot", 1);
            }

            if (weapon2Key != string.Empty) {
                // weapon 2 exists, weapon 1 doesnt exist
                mainWeapon = GameData.Instance.GetWeaponData(weapon2Key);
                secondaryWeapon = null;
                PlayerPrefs.SetInt("lastactiveweaponslot", 2);
            }
        }

        // With no saved weapons, the default weapon1 becomes the main weapon and slot 1 is stored.
        if (neitherWeaponExist) {
            // both doesnt exist, set to default
            mainWeapon = GameData.Instance.GetWeaponData(Enums.Weapon.weapon1);
            secondaryWeapon = null;
            PlayerPrefs.SetInt("lastactiveweaponslot", 1);
        }

        WeaponController.Instance.currentWeapon = mainWeapon;
        WeaponController.Instance.secondaryWeapon = secondaryWeapon;

        // fill in magazines for weapons
        WeaponController.Instance.FillClipForWeapons();

        if (WeaponController.Instance.currentWeapon != null) {
            CreateWeaponAndAddToInventory(WeaponController.Instance.currentWeapon);
        }

        if (WeaponController.Instance.secondaryWeapon != null) {
            CreateWeaponAndAddToInventory(WeaponController.Instance.secondaryWeapon);
        }
    }

    /// <summary>
    /// Loads a prefab from Resources by the weapon data's name and parents an instance under the
    /// player's PlayerWeapons. If the prefab is missing, an error is logged and the weapon is still
    /// added with a null behaviour.
    /// </summary>
    void CreateWeaponAndAddToInventory(GDEWeaponData weapon) {
        PlayerWeapons pw = player.GetComponentInChildren<PlayerWeapons>();
        WeaponBehavior weaponPrefab = Resources.Load<WeaponBehavior>(weapon.name);

        WeaponBehavior weaponBehavior = null;
        if (weaponPrefab != null) {
            GameObject go = Instantiate(weaponPrefab.gameObject, Vector3.zero, Quaternion.identity);

            go.transform.parent = pw.transform;

            weaponBehavior = go.GetComponent<WeaponBehavior>();
        } else {
            Debug.LogError("Weapon not found in resources folder! " + weapon.name);
        }

        pw.AddWeaponToInventory(weapon, weaponBehavior);
    }

    /// <summary>
    /// True only when an ultimate is equipped, its key maps to the given type and its timer is
    /// still running.
    /// </summary>
    public bool IsUltActive(Enums.ActiveSkill type) {
        if(currentUltimate == null) {
            return false;
        }

        if (Enums.ActiveSkillEnumFromString(currentUltimate.Key) == type && Instance.ultimateTimer > 0.0f) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sums Amount over every consumed passive with that key. Two copies at 0.1 each give 0.2, and
    /// no match gives 0.
    /// </summary>
    public float GetPassiveAmount(Enums.PassiveSkill skill) {
        float amt = 0.0f;
        var key = Enums.PassiveSkillEnumToString(skill);
        foreach (var passive in currentPassives) {
            if (passive.Key == key) {
                amt += passive.Amount;
            }
        }
        return amt;
    }

    public void GrantExp(int amt) {
        PlayingData.Instance.currentrankexp += amt;
    }

    /// <summary>
    /// Charge is ignored while an ultimate runs and is capped at the max; with max 100 and charge
    /// 95, granting 10 leaves 100.
    /// </summary>
    public void GrantUltCharge(float amt) {
        if (Instance.ultimateTimer > 0.0f) {
            return;
        }
        ultimateChargeValue += amt;
        if (ultimateChargeValue > ultimateChargeMaxValue) {
            ultimateChargeValue = ultimateChargeMaxValue;
        }
    }

    /// <summary>
    /// The charge resets and the timer takes the skill duration. Update then counts the timer down
    /// and turns the effect off at zero.
    /// </summary>
    public void UltimateButton() {
        Enums.ActiveSkill type = Enums.ActiveSkillEnumFromString(currentUltimate.Key);
        GameUi.Instance.ActiveSkillEffect(new Color(0.0f, 0.0f, 1.0f, 0.5f), true);
        ultimateChargeValue = 0.0f;
        ultimateTimer = ultimateMaxTime;

        GameWorldEvent<PlayerUseUltimateEvent>.Send(this, new PlayerUseUltimateEvent());
    }

    public void MedkitButton() {
        if (IsGameOver) {
            return;
        }
        // Heals only with a medkit in stock and the player below max hp.
        if (GameData.Instance.medkits > 0 && player.hp < player.maxhp) {
            GameData.Instance.medkits--;
            player.hp += GameData.Instance.commondata.MedkitAmount;
            CanvasFXManager.Instance.HealFX();
            GameWorldEvent<PlayerUseMedkitEvent>.Send(this, new PlayerUseMedkitEvent());
        }
    }

    /// <summary>
    /// Restores normal time scale first, undoing the slow motion from CheckWin. Setting State to
    /// VICTORY or DEFEATED marks the game over, which stops Update from calling EndRound again.
    /// </summary>
    public void EndRound(bool victory) {
        TimeScaleManager.Instance.SetTimeScale(1.0f, "GameTimeWarp", -1.0f);

        if (victory) {
            // analytics
            if (targetGameMode == GameMode.ARCADE) {
                GALevelProgressUtil.TrackComplete(PlayingData.Instance.SelectedLevelNumber);
            }

            State = GameState.VICTORY;
            GameWorldEvent<WinRoundEvent>.Send(this, new WinRoundEvent());
        } else {
            // analytics
            if (targetGameMode == GameMode.ARCADE) {
                GALevelProgressUtil.TrackFail(PlayingData.Instance.SelectedLevelNumber);
            }
            State = GameState.DEFEATED;
        }

        // stop zombie spawn and existing zombie
        if (zombieController != null) {
            zombieController.Reset();
        }

        GameUi.Instance.ShowRankUpPanel();
    }

    /// <summary>
    /// Reset runs first, assigning weapons and state, before the weapon controller, environment,
    /// player, zombies and UI are reset. The level start is then sent to analytics; level 4 gives
    /// the design event LevelEnterTracking:EnterLevel4.
    /// </summary>
    void SetupRound() {
        Reset();
        WeaponController.Instance.Reset();
        GameEnvironment.Instance.Reset();
        player.Reset();

        if (zombieController != null) {
            zombieController.Reset();
        }

        GameUi.Instance.Reset();
        WatchVideoPreventDeath.Reset();

        string pairKeyString = string.Format("LevelEnterTracking:EnterLevel{0}", PlayingData.Instance.SelectedLevelNumber);
        GameAnalyticsSDK.Events.GA_Design.NewEvent(pairKeyString);
        GALevelProgressUtil.TrackStart(PlayingData.Instance.SelectedLevelNumber);
    }

    public void RateThenReloadRound() {
        // Only level 5 goes through the rating panel, which receives the next step as a callback.
        // Otherwise, or with no panel, the step runs at once; the two methods below follow the
        // same rule.
        if (RatingPanel.Instance != null && PlayingData.Instance.SelectedLevelNumber==5) {
            RatingPanel.Instance.Level5CompleteShowIfNeeded(()=>{ ReloadRound(); });
        } else {
            ReloadRound();
        }
    }

    public void RateThenNextRound() {
        if (RatingPanel.Instance != null && PlayingData.Instance.SelectedLevelNumber==5) {
            RatingPanel.Instance.Level5CompleteShowIfNeeded(()=>{ NextRound(); });
        } else {
            NextRound();
        }

    }

    public void RateThenReturnToMenu() {
        if (RatingPanel.Instance != null && PlayingData.Instance.SelectedLevelNumber==5) {
            RatingPanel.Instance.Level5CompleteShowIfNeeded(()=>{ ReturnToMenu(); });
        } else {
            ReturnToMenu();
        }
    }

    public void CaptureScreenies() {
        ShareGifManager.Instance.CaptureScreenshot(0);
    }

    public void WinImmediately() {
        MasterAudio.PlaySoundAndForget("WinMusic");
        EndRound(true);
    }

    public void ReloadRound() {
        MainMenu.jumpMenu = MainMenu.JumpMenu.RestartMission;
        loadingManager.DoLoad(
                SceneManager.GetActiveScene().name,
                false,
                0.0f, 0.5f, false, false);
    }

    public void NextRound() {
        // Only arcade asks the menu to jump to the next mission; other modes return to the plain
        // menu.
        if (targetGameMode == GameMode.ARCADE) {
            MainMenu.jumpMenu = MainMenu.JumpMenu.NextMission;
        } else {
            MainMenu.jumpMenu = MainMenu.JumpMenu.None;
        }

        loadingManager.DoLoad(
            "MainMenu", false,
            0.0f, 1f, false, true);
    }

    public void ReturnToMenu() {
        MainMenu.jumpMenu = MainMenu.JumpMenu.None;
        loadingManager.DoLoad(
            "MainMenu", false,
            0.0f, 1f, false, true);
    }

    void Update() {
        // cheat
        if (Input.GetKeyUp(KeyCode.F3)) {
            player.maxhp = 9999.0f;
            player.hp = 9999.0f;
        }

        if (!IsGameOver) {
            // pausing
            if (Input.GetKeyUp(KeyCode.Escape)) {
                if (!isPaused) {
                    GameUi.Instance.ShowPausePanel();
                } else {
                    GameUi.Instance.HidePausePanel();
                }
            }
            // At zero the effect is turned off and the timer pinned at 0. While the timer runs,
            // the charge is held at 0, so no charge builds during an ultimate.
            if (ultimateTimer <= 0.0f) {
                GameUi.Instance.ActiveSkillEffect(new Color(0.0f, 0.0f, 0.0f), false);
                ultimateTimer = 0.0f;
            }
            else {
                ultimateChargeValue = 0.0f;
                ultimateTimer -= Time.deltaTime;
            }

            // for survival game mode
            if (rounddat.GameType == 2) {
                // Requiring a positive timer makes the win fire once: the frame that crosses zero
                // clamps the timer and ends the round.
                if (survivaltimer > 0.0f) {
                    survivaltimer -= Time.deltaTime;
                    if (survivaltimer < 0.0f) {
                        survivaltimer = 0.0f;
                        EndRound(true);
                    }
                }
            }

            // Wins once the last counted enemy is gone after the spawn sequence has ended.
            // EndRound marks the game over, so this does not repeat.
            if (enemyLeft == 0 && isEndOfSpawnSequence) {
                EndRound(true);
            }

            // check player defeat/ protect target defeat
            if (player.hp <= 0.0f && State == GameState.PLAYING || protectTarget != null && protectTarget.hp <= 0.0f && State == GameState.PLAYING) {
                State = GameState.DYING;
                StartCoroutine(DelayedShowWatchVideoPreventDeathPanel());
            }
        }
    }

    /// <summary>
    /// Requests a screenshot, then waits for two end-of-frame points before showing the panel that
    /// offers a video to prevent death.
    /// </summary>
    private IEnumerator DelayedShowWatchVideoPreventDeathPanel() {
        ShareGifManager.Instance.CaptureScreenshot(0);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GameUi.Instance.ShowWatchVideoPreventDeathPanel();
    }

    void IGameWorldEventListener<EnemyCounterChangedEvent>.Handle(IGameWorldEvent<EnemyCounterChangedEvent> evt) {
        EnemyCounterChangedEvent data = evt.GetData();
        enemyLeft = data.Counter;
    }

    void IGameWorldEventListener<NoMoreEnemyLeftEvent>.Handle(IGameWorldEvent<NoMoreEnemyLeftEvent> evt) {
        isNoMoreEnemyLeft = true;
        CheckWin();
    }

    /// <summary>
    /// Returns at once until NoMoreEnemyLeftEvent has arrived. In arcade mode it slows time to 0.3,
    /// shows mission complete and schedules a screenshot. It does not end the round itself; that
    /// happens through EndRound.
    /// </summary>
    private void CheckWin() {
        if (!isNoMoreEnemyLeft) {
            return;
        }

        bool isArcadeMode = targetGameMode == GameMode.ARCADE;

        if (isArcadeMode) {
            // Slow down time
            TimeScaleManager.Instance.SetTimeScale(0.3f, "GameTimeWarp", 2f);
            GameUi.Instance.ShowMissionComplete();
            ShareGifManager.Instance.CaptureScreenshot(0.12f);
        }
    }

    /// <summary>
    /// Only sets the flag; Update combines it with the enemy counter to decide the win.
    /// </summary>
    void IGameWorldEventListener<EndOfSpawnSequenceEvent>.Handle(IGameWorldEvent<EndOfSpawnSequenceEvent> evt) {
        isEndOfSpawnSequence = true;
    }
}
