/*
 * Holds the panel that FreeRewardVideoManager activates after a successful reward video.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class FreeRewardVideoUI : MonoBehaviour
{
    public GameObject panel;
}
