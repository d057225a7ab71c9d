using Selnetix.UnityEngine;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's ad wrapper over Unity Ads: rewarded videos, interstitials and the banner. A rewarded
/// video watched to the end sets watchedRewardAD; callers clear it before showing one.
/// </summary>
public class AdManager : SingletonMonoBehavior<AdManager>
{
    public delegate void OnWatchVideoResultHandler(bool isSuccessful);

    const string rewardedVideoPlacement = "rewardedVideo";
    const string interstitialPlacement = "video";
    const string bannerPlacement = "banner";

    public bool watchedRewardAD;

    void Awake()
    {
        // Kept across scenes like the other singletons the first scene holds.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The banner stays up across scenes until a HideAdBanner hides it.
        Advertisement.Banner.Show(bannerPlacement);
    }

    public bool IsRewardVideoReady()
    {
        return Advertisement.IsReady(rewardedVideoPlacement);
    }

    public bool IsInterestialAdReady()
    {
        return Advertisement.IsReady(interstitialPlacement);
    }

    /// <summary>
    /// Returns 1 when a video was started and 0 when none was ready. onDone, when given, hears
    /// whether the video was watched to the end.
    /// </summary>
    public int DisplayRewardedVideo(OnWatchVideoResultHandler onDone = null)
    {
        if (!IsRewardVideoReady())
        {
            return 0;
        }

        Advertisement.Show(rewardedVideoPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                watchedRewardAD = result == ShowResult.Finished;
                if (onDone != null)
                {
                    onDone(watchedRewardAD);
                }
            }
        });
        return 1;
    }

    public void DisplayInterstitialAd()
    {
        if (IsInterestialAdReady())
        {
            Advertisement.Show(interstitialPlacement);
        }
    }

    public void HideBannerAds()
    {
        Advertisement.Banner.Hide();
    }
}
