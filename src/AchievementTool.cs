using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;

/// <summary>
/// Reads an achievement's comma lists, one entry per tier. As in AchievementSinglePanelItem,
/// entries that fail to parse are logged and dropped.
/// </summary>
public static class AchievementTool
{
    public static void GetRewardList(GDEAchievementsData data, out List<int> rewardList)
    {
        rewardList = ParseList(data.diareward);
    }

    public static void GetRequirementList(GDEAchievementsData data, out List<int> requirementList)
    {
        requirementList = ParseList(data.requirement);
    }

    static List<int> ParseList(string csv)
    {
        List<int> list = new List<int>();
        foreach (string s in csv.Split(','))
        {
            int res;
            if (int.TryParse(s, out res))
                list.Add(res);
            else
                Debug.Log("GDE Ach Parse Fail!");
        }
        return list;
    }
}
