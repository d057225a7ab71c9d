using UnityEngine;
using Selnetix.UnityEngine;

/// <summary>
/// The player's progress and wallet, kept across scenes. Coins, diamonds and rank live in
/// PlayerPrefs; the selected level and area last for the session.
/// </summary>
public class PlayingData : SingletonMonoBehavior<PlayingData>, IGameWorldEventListener<WorldMapAreaSelectedEvent>
{
    /// <summary>
    /// Arcade level chosen in the menu; -1 while none is chosen.
    /// </summary>
    public int SelectedLevelNumber = -1;

    /// <summary>
    /// The endless area, set by the world map's area buttons (WorldMapAreaSelectedEvent).
    /// </summary>
    public WorldMapAreaSelectedEvent.AREA worldMapSelectedArea;

    void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        GameWorldEvent<WorldMapAreaSelectedEvent>.AddListener(this);
    }

    void OnDestroy()
    {
        GameWorldEvent<WorldMapAreaSelectedEvent>.RemoveListener(this);
    }

    void IGameWorldEventListener<WorldMapAreaSelectedEvent>.Handle(IGameWorldEvent<WorldMapAreaSelectedEvent> evt)
    {
        worldMapSelectedArea = evt.GetData().Area;
    }

    /// <summary>
    /// A new player starts with 1000 coins and 50 diamonds.
    /// </summary>
    public int coins
    {
        get { return PlayerPrefs.GetInt("coins", 1000); }
        set { PlayerPrefs.SetInt("coins", value); }
    }

    public int diamonds
    {
        get { return PlayerPrefs.GetInt("diamonds", 50); }
        set { PlayerPrefs.SetInt("diamonds", value); }
    }

    /// <summary>
    /// Exp gathered toward the next rank.
    /// </summary>
    public int currentrankexp
    {
        get { return PlayerPrefs.GetInt("currentrankexp", 0); }
        set { PlayerPrefs.SetInt("currentrankexp", value); }
    }

    /// <summary>
    /// The player's rank number, 1 at the start (GDERankData.RankNumber).
    /// </summary>
    public int currentrank
    {
        get { return PlayerPrefs.GetInt("currentrank", 1); }
        set { PlayerPrefs.SetInt("currentrank", value); }
    }

    public void AddCoins(int amount)
    {
        coins += amount;
        GameWorldEvent<CoinAddEvent>.Send(this, new CoinAddEvent(amount));
    }

    public void AddDiamonds(int amount)
    {
        diamonds += amount;
        GameWorldEvent<DiamondAddEvent>.Send(this, new DiamondAddEvent(amount));
    }
}
