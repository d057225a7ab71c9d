/*
 * Keeps a single scene-persistent instance that receives rewarded video results and pays out on
 * success.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class FreeRewardVideoManager : MonoBehaviour
{
    private static FreeRewardVideoManager instance_;
    
    private FreeRewardVideoUI ui_;
    
    public static FreeRewardVideoManager Instance
    {
        get
        {
            if(instance_ == null)
            {
                // Found lazily in the scene; later calls reuse the cached instance.
                instance_ = FindObjectOfType<FreeRewardVideoManager>();
            }
            return instance_;
        }
    }

    public FreeRewardVideoUI UI
    {
        get
        {
            if(ui_ == null)
            {
                ui_ = FindObjectOfType<FreeRewardVideoUI>();
            }
            return ui_;
        }
    }

    void Awake()
    {
        // A second copy finds the first through Instance and destroys itself, so only the first
        // survives scene loads.
        if(Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// Only a successful watch does anything: 2 diamonds, a sound, a success event and the reward
    /// panel if a UI exists.
    /// </summary>
    public void OnWatchedRewardVideoDone(bool isSuccessful)
    {
        if(isSuccessful)
        {
            GameAnalyticsSDK.Events.GA_Design.NewEvent("RewardVideo:WatchedSuccessfulRewardsGiven");
            
            MasterAudio.PlaySoundAndForget("sfx_bought_money");
            PlayingData.Instance.AddDiamonds(2);
            
            GameWorldEvent<WatchRewardVideoSuccessfulEvent>.Send(this, new WatchRewardVideoSuccessfulEvent());

            if(UI != null)
            {
                UI.panel.SetActive(true);
            }
        }
    }
}
