/*
 * Shows or hides the `display` object depending on whether any enabled achievement has a reward
 * ready to claim. Awake caches one requirement list and one reward list for each enabled
 * achievement using AchievementTool. OnEnable refreshes the display at once, then starts a
 * coroutine that repeats the check every half second. Each check reads the current stage and
 * running total from the same PlayerPrefs keys that AchievementTracker and
 * AchievementSinglePanelItem write.
 */
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;

public class AchievementIndicator : MonoBehaviour
{
    [SerializeField]
    GameObject display;

    /// <summary>
    /// Keyed by the achievement data object; each list holds one threshold per stage, with index 0
    /// being the first stage.
    /// </summary>
    Dictionary<GDEAchievementsData, List<int>> achRequirements = new Dictionary<GDEAchievementsData, List<int>>();
    Dictionary<GDEAchievementsData, List<int>> achRewards = new Dictionary<GDEAchievementsData, List<int>>();

    // Use this for initialization
    void Awake()
    {
        if (GameData.Instance == null)
        {
            return;
        }

        Dictionary<string, GDEAchievementsData> achdat = GameData.Instance.achievementsdata;
        foreach (KeyValuePair<string, GDEAchievementsData> p in achdat)
        {
            if (p.Value.enabled == false)
                continue;

            List<int> rewardList;
            AchievementTool.GetRewardList(p.Value, out rewardList);
            List<int> requirementList;
            AchievementTool.GetRequirementList(p.Value, out requirementList);

            achRequirements[p.Value] = requirementList;
            achRewards[p.Value] = rewardList;
        }
    }

    void OnEnable()
    {
        UpdateUI();
        StartCoroutine(SlowUpdate());
    }

    IEnumerator SlowUpdate()
    {
		// The loop ends once the component is disabled; re-enabling runs OnEnable, which starts a
		// new one.
		while( enabled )
        {
            UpdateUI();
            yield return new WaitForSeconds(0.5f);
        }
    }

    void UpdateUI()
    {
        Util.SetActiveEx(display, HasClaimable());
    }

    bool HasClaimable()
    {
        if (GameData.Instance == null)
        {
            return false;
        }

        Dictionary<string, GDEAchievementsData> achdat = GameData.Instance.achievementsdata;
        foreach (KeyValuePair<string, GDEAchievementsData> p in achdat)
        {
            
            GDEAchievementsData gDat = p.Value;
            if (gDat.enabled == false)
                continue;
            int stage = PlayerPrefs.GetInt("achievement_stage_" + gDat.Key, 0);
            List<int> requirements = achRequirements[gDat];
            int currenttotal = PlayerPrefs.GetInt("achievement_curramt_" + gDat.Key, 0);

            // Example: requirements [10,50,100], stage 1 and total 60 give 60 >= 50, so it is
            // claimable; stage 3 equals Count, meaning every stage is claimed, so it is skipped.
            if (stage < requirements.Count && currenttotal >= requirements[stage])
            {
                return true;
            }
        }
        return false;
    }
}
