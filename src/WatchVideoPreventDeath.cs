/*
 * Shows a continue-or-die window that freezes scaled game time and counts down five seconds of
 * unscaled time before ending the round. The player can revive by paying diamonds, at a cost that
 * doubles after each revive, or by watching a rewarded video while the cost is still at its
 * starting value. Update polls the ad manager's watched flag each frame the window shows, and
 * reviving sends a success event first. The static cost is shared by all instances until Reset
 * runs.
 */
using Selnetix.UnityEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class WatchVideoPreventDeath : MonoBehaviour {
	public GameObject window;
	/// <summary>
	/// Set on the first Yes click so a second click cannot request another ad, and hides the video
	/// button; cleared by reviving or declining.
	/// </summary>
	bool clickyes;
	float continuemaxtimer = 5.0f;
	float continuetimer;
	public Text continueTimertxt;
	public Slider timerbar;

	public Text diacost;
	public Button paydiabtn;
	public Button watchvideobtn;

	public const int initialDiaCost = 1;
	/// <summary>
	/// Static, so it survives the window closing: 1, then 2, 4, 8 after successive revives.
	/// </summary>
	public static int diaCostNow;

	bool pauseProgressBar;
	
	void Start(){
		Reset ();
	}

	public static void Reset(){
		diaCostNow = initialDiaCost;
	}
	
	void OnEnable() {
		pauseProgressBar = false;
		// Each time the window opens the countdown restarts; time is frozen under a source tag
		// that OnDisable releases.
		continuetimer = continuemaxtimer;
		if (TimeScaleManager.Instance){
			TimeScaleManager.Instance.SetTimeScale(0f, "WatchVideoPreventDeath", -1f);
		}
	}

	void OnDisable() {
		if (TimeScaleManager.Instance){
			TimeScaleManager.Instance.SetTimeScale(1f, "WatchVideoPreventDeath", -1f);
		}
	}

	public void WatchYes(){
		Debug.Log ("Yes clicked!");
		if (clickyes == false) {
			AdManager.Instance.watchedRewardAD = false;
			clickyes = true;				
			// The bar pauses only when the ad call returns 1; the callback unpauses it whatever
			// the outcome, and the reward itself is detected through watchedRewardAD in Update.
			if(AdManager.Instance.DisplayRewardedVideo(OnWatchedVideoDone) == 1){
				pauseProgressBar = true;
			}
		}
	}

	void OnWatchedVideoDone(bool isSuccessful) {
		pauseProgressBar = false;
	}

	public void PayDiamonds(){
		Debug.Log ("Diamonds clicked!");
		if (PlayingData.Instance.diamonds >= diaCostNow) {
			PlayingData.Instance.diamonds -= diaCostNow;
			PreventDeath ();
		}
	}

	public void PovertyTest(){
	}
	
	public void WatchNo(){
		// Deactivating first runs OnDisable, which restores the time scale before the round ends.
		gameObject.SetActive(false);
		Debug.Log ("No clicked!");
		clickyes = false;
		GameController.Instance.EndRound(false);
	}

	void PreventDeath(){
		Debug.Log ("Death was prevented!");
		AdManager.Instance.watchedRewardAD = false;
		clickyes = false;
		diaCostNow *= 2;
		GameController.Instance.State = GameController.GameState.PLAYING;
		GameController.Instance.player.ReviveWithExplosion ();
		gameObject.SetActive(false);
	}

	void UpdateWatchVideoButtonAvailable(){
		// True only at the initial cost, so the video is offered just before the first revive
		// since the last Reset.
		bool offerFree = (diaCostNow <= initialDiaCost);
		bool rewVidAvailable = offerFree && Advertisement.IsReady() && (!clickyes);
		
		if (watchvideobtn.gameObject.activeSelf != rewVidAvailable) {
			watchvideobtn.gameObject.SetActive(rewVidAvailable);
		}
	}
	
	void Update() {
		if (window.activeSelf) {
			diacost.text = diaCostNow.ToString ();
			UpdateWatchVideoButtonAvailable();
			if (PlayingData.Instance.diamonds >= diaCostNow) {
				paydiabtn.interactable = true;
			} else {
				paydiabtn.interactable = false;
			}

			if (clickyes && AdManager.Instance.watchedRewardAD) {	
				GameWorldEvent<WatchRewardVideoSuccessfulEvent>.Send(this,new WatchRewardVideoSuccessfulEvent(){});
				PreventDeath();
			} else {
				if(pauseProgressBar){
				}else if(Time.unscaledDeltaTime<0.2f){
					continuetimer -= Time.unscaledDeltaTime;
				} else {
					continuetimer -= 0.2f;
				}
				if (continuetimer>0) {
					continueTimertxt.text = continuetimer.ToString("f0");
				} else {
					Debug.Log ("Time expired!");
					WatchNo();
				}
			}
			timerbar.maxValue = 1;
			// Normalised fill, e.g. 2.5 s left gives 0.5.
			timerbar.value = continuetimer/continuemaxtimer;
		} 
	}
}
