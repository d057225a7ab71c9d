using System;
using DarkTonic.MasterAudio;
using Selnetix.UnityEngine;
using UnityEngine;

/// <summary>
/// The daily reward, claimable once per calendar day. The last claim time is kept in PlayerPrefs
/// as DateTime ticks; a player who never claimed can claim at once.
/// </summary>
public class DailyRewards : MonoBehaviour
{
    [SerializeField] GameObject panel;
    [SerializeField] int diamondReward = 5;

    const string lastClaimKey = "dailyreward_lastclaim";

    public bool allowclaim
    {
        get
        {
            string last = PlayerPrefs.GetString(lastClaimKey, string.Empty);
            return last == string.Empty || new DateTime(long.Parse(last)).Date < DateTime.Now.Date;
        }
    }

    public void ShowDailyRewards()
    {
        panel.SetActive(true);
    }

    public void ClaimReward()
    {
        if (!allowclaim)
        {
            return;
        }

        PlayerPrefs.SetString(lastClaimKey, DateTime.Now.Ticks.ToString());
        MasterAudio.PlaySoundAndForget("sfx_bought_money");
        PlayingData.Instance.AddDiamonds(diamondReward);
        panel.SetActive(false);
    }
}
