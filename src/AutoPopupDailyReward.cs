/*
 * Opens the daily reward window once per app session when its scene starts, only for players whose
 * unlocked level exceeds 1 and only if claiming is allowed. The static flag stops later scene
 * loads from trying again.
 */
using UnityEngine;

public class AutoPopupDailyReward : MonoBehaviour
{
    public static bool isDoneForSession = false;

	void Start()
	{
        if (AutoPopupDailyReward.isDoneForSession)
        {
            Debug.Log("AutoPopupDailyReward: already handled daily reward for this session.");
            return;
        }

        var isOldPlayer = GameData.Instance.unlockedlevel > 1;
        if (!isOldPlayer)
        {
            // new player, abort!
            Debug.Log("AutoPopupDailyReward: Player is new so we won't be popping up daily reward.");
            isDoneForSession = true;
            return;
        }

        var drManager = FindObjectOfType<DailyRewards>();
        if (drManager.allowclaim)
        {
            drManager.ShowDailyRewards();
        }
         

        AutoPopupDailyReward.isDoneForSession = true;
    }

}
