/*
 * Sends level start, fail and complete progression events tagged with the app version, e.g. level
 * 3 becomes "Level3" under "GameVer" plus Application.version.
 */
using UnityEngine;

using GameAnalyticsSDK.Events;
using GameAnalyticsSDK;

public static class GALevelProgressUtil
{
    public static void TrackStart(int level)
    {
        GA_Progression.NewEvent(GAProgressionStatus.Start, "GameVer" + Application.version, "Level" + level, "CommonGameLevel");
    }

	public static void TrackFail(int level)
    {
        GA_Progression.NewEvent(GAProgressionStatus.Fail, "GameVer" + Application.version, "Level" + level, "CommonGameLevel");
    }

    public static void TrackComplete(int level)
    {
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "GameVer" + Application.version, "Level" + level, "CommonGameLevel");
    }
}
