/*
 * Drives one achievement row in the list. DoInit parses the comma-separated requirement and
 * diamond-reward strings, then reads the stored running total and stage from PlayerPrefs. It uses
 * them to set the description, progress text, bar, claim button and red dot, and it returns
 * whether a claim is available. AchievementTracker calls DoInit on every row and combines the
 * results. ClaimReward pays diamonds, advances the stage and sets AchievementTracker.isDirty so
 * that every row is redrawn on the tracker's next Update.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;

public class AchievementSinglePanelItem : MonoBehaviour
{
    /// <summary>
    /// Assigned by AchievementTracker right after instantiation, before Start runs DoInit.
    /// </summary>
    public GDEAchievementsData achdat;
    [SerializeField] Text desc;
    [SerializeField] Text progress;
    [SerializeField] Slider bar;
    [SerializeField] Button claimbtn;
    [SerializeField] Text btntxt;
    [SerializeField] Text claimtxt;
    [SerializeField] GameObject reddot;

    List<int> requirements;
    List<int> rewards;

    /// <summary>
    /// Index of the next unclaimed stage; it equals requirements.Count once every stage has been
    /// claimed.
    /// </summary>
    int stage;
    // Use this for initialization
    void Awake()
    {
        requirements = new List<int>();
        rewards = new List<int>();
    }

    void Start()
    {
        DoInit();
    }

    public bool DoInit()
    {
        requirements.Clear();
        rewards.Clear();

        desc.text = achdat.desc;
        int currenttotal = PlayerPrefs.GetInt("achievement_curramt_" + achdat.Key, 0);
        stage = PlayerPrefs.GetInt("achievement_stage_" + achdat.Key, 0);

        // Entries that fail to parse are logged and dropped, so "10,x,50" becomes [10,50] and the
        // later stages move down one index.
        string[] requirementstr = achdat.requirement.Split(',');
        string[] rewardstr = achdat.diareward.Split(',');

        foreach (string s in requirementstr)
        {
            int res = 0;
            if (int.TryParse(s, out res))
                requirements.Add(res);
            else
                Debug.Log("GDE Ach1 Parse Fail!");
        }
        foreach (string s in rewardstr)
        {
            int res = 0;
            if (int.TryParse(s, out res))
                rewards.Add(res);
            else
                Debug.Log("GDE Ach2 Parse Fail!");
        }

        // All stages claimed: the row shows MAX with a full bar and cannot be claimed.
        if (stage >= requirements.Count)
        {
            claimbtn.interactable = false;
            progress.text = "MAX";
            bar.maxValue = 1f;
            bar.value = 1f;
            btntxt.text = "MAX";
        }
        else
        {
            progress.text = currenttotal.ToString() + "/" + requirements[stage].ToString();
            bar.maxValue = 1f;
            // Example: 30 of 50 gives 0.6; totals above the requirement exceed 1, which the slider
            // clamps to its maxValue of 1.
            bar.value = (float)currenttotal / (float)requirements[stage];

            if (currenttotal >= requirements[stage])
            {
                claimtxt.text = "CLAIM";
                btntxt.text = rewards[stage].ToString();
                claimbtn.interactable = true;
            }
            else
            {
                claimtxt.text = "REWARD";
                btntxt.text = rewards[stage].ToString();
                claimbtn.interactable = false;
            }
        }

        Util.SetActiveEx(reddot, claimbtn.interactable);

        return claimbtn.interactable;
    }

    public void ClaimReward()
    {
        // Reached through the claim button, which DoInit makes interactable only when the current
        // stage's requirement is met.
        int amt = rewards[stage];
        PlayingData.Instance.AddDiamonds(amt);
        stage++;
        // The running total is not reset, so the next stage compares the same total against its
        // own threshold.
        PlayerPrefs.SetInt("achievement_stage_" + achdat.Key, stage);

        AchievementTracker.isDirty = true;

        AchievementTracker.Instance.PopupClaim(amt);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
