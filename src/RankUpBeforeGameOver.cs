using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The rank-up panel GameUi shows when the round ends. On opening it raises the rank while the
/// exp gathered covers the current rank's ExpForRankUp (the rest carries over), then hands on to
/// the game over panel: on the next frame without a rank up, after showTime real seconds with one.
/// </summary>
public class RankUpBeforeGameOver : MonoBehaviour
{
    public static bool rankupthisgame;

    public Text rankText;
    public float showTime = 2f;

    float timer;

    void OnEnable()
    {
        PlayingData pd = PlayingData.Instance;
        GDERankData rank = GameData.Instance.GetRankData(pd.currentrank);
        bool rankedUp = false;
        // No rank past the last entry of the table.
        while (rank != null && GameData.Instance.GetRankData(pd.currentrank + 1) != null && pd.currentrankexp >= rank.ExpForRankUp)
        {
            pd.currentrankexp -= rank.ExpForRankUp;
            pd.currentrank++;
            rankedUp = true;
            rank = GameData.Instance.GetRankData(pd.currentrank);
        }

        timer = 0f;
        if (rankedUp)
        {
            rankupthisgame = true;
            timer = showTime;
            Util.SetText(rankText, pd.currentrank.ToString());
            Debug.Log("Rank up to " + pd.currentrank);
            GameWorldEvent<RankUpEvent>.Send(this, new RankUpEvent());
        }
    }

    void Update()
    {
        timer -= Time.unscaledDeltaTime;
        if (timer <= 0f)
        {
            GameUi.Instance.ShowGameOverPanel();
        }
    }
}
