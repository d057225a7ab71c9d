/*
 * Gives a one-time reward of 80 diamonds, using a PlayerPrefs flag that hides the button on later
 * Awakes.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;
using DarkTonic.MasterAudio;

public class FacebookFreeRewardButton : MonoBehaviour
{
    public GameObject facebookFreeRewardPopup;

	void Awake()
    {
		if(PlayerPrefs.GetInt("facebook_free_reward_done", 0) == 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if(PlayerPrefs.GetInt("facebook_free_reward_done", 0) == 1)
        {
            return;
        }

        Application.OpenURL("https://www.facebook.com/ExampleStudioPage/");
        PlayingData.Instance.AddDiamonds(80);
        // The flag is saved before the popup coroutine, so a second click during the one-second
        // wait returns early and grants nothing.
        PlayerPrefs.SetInt("facebook_free_reward_done", 1);
		
        StartCoroutine(ShowPopupSoon());
    }
    
    IEnumerator ShowPopupSoon()
    {
        // Realtime waiting keeps the popup on schedule even while the time scale is zero.
        yield return new WaitForSecondsRealtime(1.0f);
        
        MasterAudio.PlaySoundAndForget("sfx_bought_money");
        facebookFreeRewardPopup.SetActive(true);
        gameObject.SetActive(false);
    }
}
