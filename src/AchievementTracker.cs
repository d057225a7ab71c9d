/*
 * Persistent singleton that converts twelve gameplay events into achievement progress. Each
 * handler adds to a running total stored in PlayerPrefs under "achievement_curramt_" plus a fixed
 * key, then broadcasts AchievementUpdatedEvent. Awake creates one AchievementSinglePanelItem row
 * for each enabled achievement under `container`. The static isDirty flag is set by progress
 * changes and by claims in the rows. It makes the next Update re-run DoInit on every row and show
 * the external red dot when any row can claim. PopupClaim shows the amount from a claim.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;

public class AchievementTracker : MonoBehaviour, IGameWorldEventListener<ZombieDeathEvent>, IGameWorldEventListener<PlayerUseUltimateEvent>,
IGameWorldEventListener<PlayerUseMedkitEvent>, IGameWorldEventListener<WinRoundEvent>, IGameWorldEventListener<PlayerHeadshotEnemyEvent>, IGameWorldEventListener<PlayerTossGrenadeEvent>,
IGameWorldEventListener<CoinAddEvent>, IGameWorldEventListener<DiamondAddEvent>, IGameWorldEventListener<RankUpEvent>, IGameWorldEventListener<RepairArmorEvent>,
IGameWorldEventListener<UpgradeArmorEvent>, IGameWorldEventListener<UpgradeWeaponEvent>
{
    [SerializeField]
    Transform container;
    [SerializeField]
    GameObject achprefab;

    [SerializeField]
    GameObject externalRedDot;

    List<AchievementSinglePanelItem> achlist;

    [SerializeField]
    GameObject claimpopup;
    [SerializeField]
    Text claimtext;
    /// <summary>
    /// Static so rows can request a redraw without holding a reference; it starts true so the first
    /// Update fills every row.
    /// </summary>
    public static bool isDirty = true;

    static AchievementTracker instance_;
    public static AchievementTracker Instance
    {
        get
        {
            // Finds the scene instance on first access and caches it afterwards.
            if (instance_ == null) {
                instance_ = FindObjectOfType<AchievementTracker>();
            }
            return instance_;
        }
    }

    void Awake()
    {
        // A second copy, for example one from a reloaded scene, destroys itself before
        // registering, so each event is counted only once.
        if (Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        // Kept across scene loads so that gameplay events in any scene keep adding progress.
        DontDestroyOnLoad(this.gameObject);

        GameWorldEvent<ZombieDeathEvent>.AddListener(this);
        GameWorldEvent<PlayerUseUltimateEvent>.AddListener(this);
        GameWorldEvent<PlayerUseMedkitEvent>.AddListener(this);
        GameWorldEvent<WinRoundEvent>.AddListener(this);
        GameWorldEvent<PlayerHeadshotEnemyEvent>.AddListener(this);
        GameWorldEvent<PlayerTossGrenadeEvent>.AddListener(this);
        GameWorldEvent<CoinAddEvent>.AddListener(this);
        GameWorldEvent<DiamondAddEvent>.AddListener(this);
        GameWorldEvent<RankUpEvent>.AddListener(this);
        GameWorldEvent<RepairArmorEvent>.AddListener(this);
        GameWorldEvent<UpgradeArmorEvent>.AddListener(this);
        GameWorldEvent<UpgradeWeaponEvent>.AddListener(this);

        // One row for each enabled achievement, handed its data; Update refreshes them while isDirty is set.
        achlist = new List<AchievementSinglePanelItem>();
        // Assumes GameData.Instance is already available at this point.
        foreach (GDEAchievementsData dat in GameData.Instance.achievementsdata.Values)
        {
            if (dat.enabled == false)
                continue;
            AchievementSinglePanelItem row = Instantiate(achprefab).GetComponent<AchievementSinglePanelItem>();
            // Passing false keeps the prefab's local layout values under the container.
            row.transform.SetParent(container, false);
            row.achdat = dat;
            achlist.Add(row);
        }
    }

    void Update()
    {
        if (!isDirty)
            return;
        bool claimable = false;
        foreach (AchievementSinglePanelItem row in achlist)
            claimable |= row.DoInit();
        Util.SetActiveEx(externalRedDot, claimable);
        isDirty = false;
    }

    void OnDestroy()
    {
        // Unregisters from each event registered in Awake, so the events no longer reach this
        // destroyed tracker.
        GameWorldEvent<ZombieDeathEvent>.RemoveListener(this);
        GameWorldEvent<PlayerUseUltimateEvent>.RemoveListener(this);
        GameWorldEvent<PlayerUseMedkitEvent>.RemoveListener(this);
        GameWorldEvent<WinRoundEvent>.RemoveListener(this);
        GameWorldEvent<PlayerHeadshotEnemyEvent>.RemoveListener(this);
        GameWorldEvent<PlayerTossGrenadeEvent>.RemoveListener(this);
        GameWorldEvent<CoinAddEvent>.RemoveListener(this);
        GameWorldEvent<DiamondAddEvent>.RemoveListener(this);
        GameWorldEvent<RankUpEvent>.RemoveListener(this);
        GameWorldEvent<RepairArmorEvent>.RemoveListener(this);
        GameWorldEvent<UpgradeArmorEvent>.RemoveListener(this);
        GameWorldEvent<UpgradeWeaponEvent>.RemoveListener(this);
    }

    /// <summary>
    /// Read, add, write: a stored 40 plus 25 becomes 65. Progress keeps growing even after all of
    /// an achievement's stages are claimed.
    /// </summary>
    void RegisterAchievementProgress(string key, int amtadd)
    {
        int amt = PlayerPrefs.GetInt("achievement_curramt_" + key, 0);
        amt += amtadd;
        PlayerPrefs.SetInt("achievement_curramt_" + key, amt);

        isDirty = true;
    }

    void SetAchievementProgress(string key, int amttoset)
    {
        PlayerPrefs.SetInt("achievement_curramt_" + key, amttoset);

        isDirty = true;
    }

    public void PopupClaim(int amt)
    {
        claimtext.text = "+" + amt.ToString();
        claimpopup.SetActive(true);
    }

    #region Listeners
    /// <summary>
    /// Each handler pairs one event with a literal key that must equal the matching achievement's
    /// Key, since rows read "achievement_curramt_" + achdat.Key.
    /// </summary>
    void IGameWorldEventListener<ZombieDeathEvent>.Handle(IGameWorldEvent<ZombieDeathEvent> evt)
    {
        RegisterAchievementProgress("achievement1", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<PlayerUseUltimateEvent>.Handle(IGameWorldEvent<PlayerUseUltimateEvent> evt)
    {
        RegisterAchievementProgress("achievement5", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<PlayerUseMedkitEvent>.Handle(IGameWorldEvent<PlayerUseMedkitEvent> evt)
    {
        RegisterAchievementProgress("achievement4", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<WinRoundEvent>.Handle(IGameWorldEvent<WinRoundEvent> evt)
    {
        RegisterAchievementProgress("achievement16", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<PlayerHeadshotEnemyEvent>.Handle(IGameWorldEvent<PlayerHeadshotEnemyEvent> evt)
    {
        RegisterAchievementProgress("achievement15", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<PlayerTossGrenadeEvent>.Handle(IGameWorldEvent<PlayerTossGrenadeEvent> evt)
    {
        RegisterAchievementProgress("achievement2", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<CoinAddEvent>.Handle(IGameWorldEvent<CoinAddEvent> evt)
    {
        CoinAddEvent cge = evt.GetData();
        // Negative amounts (spending) are ignored, so a coin change of -100 leaves this total
        // unchanged.
        if (cge.Amount < 0)
            return;
        RegisterAchievementProgress("achievement9", cge.Amount);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<DiamondAddEvent>.Handle(IGameWorldEvent<DiamondAddEvent> evt)
    {
        DiamondAddEvent diamondEvent = evt.GetData();
        // Same rule for diamonds: only gains count toward the total.
        if (diamondEvent.Amount < 0)
            return;
        RegisterAchievementProgress("achievement10", diamondEvent.Amount);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<RankUpEvent>.Handle(IGameWorldEvent<RankUpEvent> evt)
    {
        RegisterAchievementProgress("achievement14", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<RepairArmorEvent>.Handle(IGameWorldEvent<RepairArmorEvent> evt)
    {
        RegisterAchievementProgress("achievement8", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<UpgradeArmorEvent>.Handle(IGameWorldEvent<UpgradeArmorEvent> evt)
    {
        RegisterAchievementProgress("achievement7", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }

    void IGameWorldEventListener<UpgradeWeaponEvent>.Handle(IGameWorldEvent<UpgradeWeaponEvent> evt)
    {
        RegisterAchievementProgress("achievement3", 1);
        GameWorldEvent<AchievementUpdatedEvent>.Send(this, new AchievementUpdatedEvent());
    }
#endregion
}
