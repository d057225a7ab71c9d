/*
 * Shows either a clickable or an inactive object depending on whether a rewarded video can play,
 * and starts the video when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DarkTonic.MasterAudio;

public class FreeRewardVideoButton : MonoBehaviour
{
    public GameObject activeObj;
    public GameObject inactiveObj;

    void Awake()
    {
        // Assumes a Button somewhere under activeObj; the listener is added once per Awake.
        Button btn = activeObj.GetComponentInChildren<Button>();
        
        btn.onClick.AddListener(() => {
        
            MasterAudio.PlaySoundAndForget("Tap");
            StartCoroutine(ShowVideoRewardSoon());
            
        });
        
        // Calling Update here sets the correct object visible before the first frame.
        Update();
    }

    IEnumerator ShowVideoRewardSoon()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        
        if(AdManager.Instance != null)
        {
            // Stays null when no FreeRewardVideoManager exists, so the video plays without a
            // reward callback.
            AdManager.OnWatchVideoResultHandler onDone = null;
            
            if(FreeRewardVideoManager.Instance != null)
            {
                onDone = FreeRewardVideoManager.Instance.OnWatchedRewardVideoDone;
            }
            
            GameAnalyticsSDK.Events.GA_Design.NewEvent("RewardVideo:ClickedWatch");
            AdManager.Instance.DisplayRewardedVideo(onDone);
        }
    }
    
    void Update()
    {
        // Without either manager the button is always shown as inactive.
        if(FreeRewardVideoManager.Instance == null || AdManager.Instance == null)
        {
            Util.SetActiveEx(inactiveObj, true);
            Util.SetActiveEx(activeObj, false);
            return;
        }
        
        if(AdManager.Instance.IsRewardVideoReady() == true)
        {
            Util.SetActiveEx(activeObj, true);
            Util.SetActiveEx(inactiveObj, false);
        }
        else
        {
            Util.SetActiveEx(activeObj, false);
            Util.SetActiveEx(inactiveObj, true);
        }
    }
}
