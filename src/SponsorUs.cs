/*
 * Shows activeObj while an interstitial ad is ready and inactiveObj otherwise, rechecking every
 * frame; DoShow asks AdManager to display the ad after a short delay.
 */
using UnityEngine;
using System.Collections;

public class SponsorUs : MonoBehaviour {

    public GameObject activeObj;
    public GameObject inactiveObj;

    void Awake()
    {
        // Runs the check once in Awake so the correct object shows from the first frame.
        Update();
    }

    public void DoShow()
    {
        StartCoroutine(ShowInterestialSoon());
    }

    IEnumerator ShowInterestialSoon()
    {
        // The realtime wait ignores Time.timeScale, so it still ends while the game is paused.
        yield return new WaitForSecondsRealtime(0.1f);          //To avoid flickering, not important what value - just slightly wait for a while

        if (null != AdManager.Instance)
            AdManager.Instance.DisplayInterstitialAd();
    }

    void Update()
    {
        if (AdManager.Instance.IsInterestialAdReady())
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
