/*
 * End-of-round results panel. On enable it reads the round outcome from GameController, shows the
 * win or lose titles and navigation, pays the coin total through LevelRewards and fills in the
 * kill and headshot statistics. Awake parses the current round's three reward options once, into
 * quantities, type names and slot sprites. Each frame, Update moves the slot selector in
 * ScrollEffect and shows the double-reward video button only while an ad is ready. After
 * RewardDoubleButton, once AdManager reports a watched video, Update pays the total a second time
 * and animates the doubled figure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using GameAnalyticsSDK.Events;
using UnityEngine.Advertisements;

public class GameOverPanel : MonoBehaviour 
{
	[SerializeField]
	GameObject wintitle;

	[SerializeField]
	GameObject losetitle;

	[SerializeField]
	GameObject levelrewardpart;

	[SerializeField]
	GameObject sharebtn;

	[SerializeField]
	GameObject sharepanel;
	
	[SerializeField]
	Text sharepaneltext;
	
	[SerializeField]
	GameObject buttons;
	
	/// <summary>
	/// All timers count down in seconds. scrollertime is the length of the selector spin, and the
	/// interval between slot switches runs from the min value to the max value as the spin ends.
	/// </summary>
	float scrollhidetimer;
	float scrollhidetime = 1.5f;
	float scrollertimer;
	float scrollertime = 5f;
	float switchoptiontimer;
	float switchoptiontimemin = 0.05f;
	float switchoptiontimemax = 0.5f;
	
	/// <summary>
	/// decidedresult is the slot the selector must stop on, from 0 to 2. currentresult is the slot
	/// it highlights right now.
	/// </summary>
	int decidedresult;
	int currentresult;
	
	[SerializeField]
	Text levelnum;

	[SerializeField]
	Button continuebtn;
	
	[SerializeField]
	Text killedtxt;
	[SerializeField]
	Text headshottxt;
	[SerializeField]
	Text killedcoinstxt;
	[SerializeField]
	Text headshotcoinstxt;
	[SerializeField]
	Text totaltxt;
	
	[SerializeField]
	Text lvlrewardtxt;
	
	[SerializeField]
	Transform[] scrollerpositions;
	[SerializeField]
	Text[] itemtext;
	[SerializeField]
	Image[] itemdisplayimg;
	[SerializeField]
	Image selectorobject;
	
	[SerializeField]
	Image bonusicon;

	[SerializeField]
	GameObject rewardpanel;

	[SerializeField]
	GameObject statpanel;

	int [] rewqty = new int[3] {0,0,0}; 
	string[] rewardtype = new string[3] { string.Empty, string.Empty, string.Empty};

	/// <summary>
	/// Holds one list per reward option slot, filled by Util.ParseOptionAmount in Awake.
	/// </summary>
	List<List<int>> optionamounts;
	GameDataEditor.GDERoundData dat = null;

	bool tryingToWatchAd;
	// Set once the video has doubled the reward, so the double button stays hidden.
	bool isRewardDoubled;

	void Awake() {
		optionamounts = new List<List<int>>();
		optionamounts.Add(new List<int>());
		optionamounts.Add(new List<int>());
		optionamounts.Add(new List<int>());
		
		// Round data is loaded once per component instance, so the slots show the round that was
		// active when the panel first woke.
		dat = GameData.Instance.GetRoundData(GameEnvironment.RoundId);
		Util.ParseOptionAmount(dat.RewardOption1, 0, ref optionamounts, out rewqty[0], out rewardtype[0]);
		Util.ParseOptionAmount(dat.RewardOption2, 1, ref optionamounts, out rewqty[1], out rewardtype[1]);
		Util.ParseOptionAmount(dat.RewardOption3, 2, ref optionamounts, out rewqty[2], out rewardtype[2]);

		itemtext[0].text = rewqty[0].ToString();
		itemtext[1].text = rewqty[1].ToString();
		itemtext[2].text = rewqty[2].ToString();

		itemdisplayimg[0].sprite = SpriteResource.Instance.GetSprite(rewardtype[0]);
		itemdisplayimg[1].sprite = SpriteResource.Instance.GetSprite(rewardtype[1]);
		itemdisplayimg[2].sprite = SpriteResource.Instance.GetSprite(rewardtype[2]);
	}
	

	void OnEnable() 
	{
		GA_Design.NewEvent("GameOverPanel:OnEnable");

		switch(GameController.targetGameMode)
		{
			case GameController.GameMode.ARCADE:
				levelnum.text = "MISSION " + PlayingData.Instance.SelectedLevelNumber.ToString();
				break;
			case GameController.GameMode.ENDLESS:
				levelnum.text = "ENDLESS";
				break;
			case GameController.GameMode.ADVENTURE:
				levelnum.text = "ADVENTURE";
				break;
			default:
				levelnum.text = string.Empty;
				break;
		}

		// Both branches below call SkipAnimation, which zeroes these timers again, so the selector
		// lands on decidedresult at once.
		scrollertimer = scrollertime;
		scrollhidetimer = scrollhidetime;

		// The selector starts yellow, and ScrollEffect turns it green once it rests on
		// decidedresult.
		selectorobject.color = new Color(1, 1, 0, 0.5f);
		sharepanel.SetActive(false);

		if(GameController.Instance.State == GameController.GameState.VICTORY) 
		{
			levelrewardpart.SetActive(true);
			statpanel.SetActive(false);
			wintitle.SetActive(true);
			losetitle.SetActive(false);

			gameLoseNavigation.SetActive(false);
			gameWinNavigation.SetActive(true);

			// Random.Range with int bounds excludes the upper bound, so this picks slot 0, 1 or 2.
			decidedresult = Random.Range(0,3);
			// Progress advances only when the played level is the highest unlocked one, so
			// replaying an earlier level leaves it unchanged.
			if (GameData.Instance.unlockedlevel == PlayingData.Instance.SelectedLevelNumber) {
				GameData.Instance.unlockedlevel++;
			}
			Util.SetText(lvlrewardtxt, TotalcoinRewards.ToString());

			SkipAnimation();
		}
		else 
		{
			levelrewardpart.SetActive(false);
			SkipAnimation();
			Util.SetActiveEx(buttons, true);

			gameLoseNavigation.SetActive(true);
			gameWinNavigation.SetActive(false);

			lvlrewardtxt.gameObject.SetActive(false);

			rewardpanel.SetActive(false);
			wintitle.SetActive(false);
			losetitle.SetActive(true);
			statpanel.SetActive(true);
			continuebtn.gameObject.SetActive(false);
		}
		// This runs on every enable in both outcomes, so coins are credited each time the panel is
		// shown.
		LevelRewards();

		Util.SetText(killedtxt, GameController.Instance.killedcounter.ToString());
		Util.SetText(headshottxt, GameController.Instance.headshotcounter.ToString());
		Util.SetText(killedcoinstxt, GameController.Instance.killedcoinscounter.ToString());
		Util.SetText(headshotcoinstxt, GameController.Instance.hscoinscounter.ToString());
		Debug.Log("Total coins: " + TotalcoinRewards);
	    Util.SetText(totaltxt, TotalcoinRewards.ToString());
	}


	/// <summary>
	/// A victory pays a mode bonus plus kill and headshot coins; for example, arcade with
	/// GoldReward 500, 120 kill coins and 30 headshot coins gives 650. ENDLESS and other modes get
	/// no bonus, and a loss pays only the kill and headshot coins.
	/// </summary>
	private int TotalcoinRewards {
		get {
			if (GameController.Instance.State == GameController.GameState.VICTORY) {
				int levelsuccessrewards = 0;
				switch(GameController.targetGameMode)
				{
					case GameController.GameMode.ADVENTURE:
						levelsuccessrewards = 2000;
						break;
					case GameController.GameMode.ARCADE:
						levelsuccessrewards = dat.GoldReward;
						break;
				}
				return levelsuccessrewards + GameController.Instance.killedcoinscounter + GameController.Instance.hscoinscounter;
			} else {
				return GameController.Instance.killedcoinscounter + GameController.Instance.hscoinscounter;
			}
		}
	}

	void LevelRewards() 
	{
		PlayingData.Instance.AddCoins(TotalcoinRewards);
		// Marks the decided slot for this level; for example, level 3 with slot 1 writes
		// MISSIONREWARD_3_1 = 1.
		PlayerPrefs.SetInt("MISSIONREWARD_"+PlayingData.Instance.SelectedLevelNumber+"_"+decidedresult, 1);
	}
	
	/// <summary>
	/// Zeroing scrollertimer sends ScrollEffect straight to its finished branch on the next frame,
	/// and setting currentresult makes the selector rest on the decided slot.
	/// </summary>
	public void SkipAnimation()
	{
		switchoptiontimer = 0;
		scrollertimer = 0;
		currentresult = decidedresult;
	}

	[SerializeField]
	GameObject doubleRewardBtn;
	[SerializeField]
	GameObject doubleRewardTextGRP;
	[SerializeField]
	Text doubleRewardQtyText;

	[SerializeField]
	GameObject totalRewardTextGRP;
	[SerializeField]
	GameObject gameWinNavigation;
	[SerializeField]
	GameObject gameLoseNavigation;
	[SerializeField]
	Text doubleRewardGiveGoldText;

	public void RewardDoubleButton() {
		Debug.Log("RewardDoubleButton() BEGIN ");
		MasterAudio.PlaySoundAndForget("Tap");
		GA_Design.NewEvent("GameOverPanel:DoubleRewarButtonClick");
		// The flag is cleared first so that Update counts only a video finished after this tap.
		AdManager.Instance.watchedRewardAD = false;
		AdManager.Instance.DisplayRewardedVideo();
		tryingToWatchAd = true;
		doubleRewardBtn.SetActive(false);
		Debug.Log("RewardDoubleButton() END ");
	}
	
	void DoubleReward() {
		isRewardDoubled = true;
		// The property reads only the round counters, not the wallet. Adding it once more
		// therefore makes the player's total gain twice the first payout.
		int oldCoinAmount = TotalcoinRewards;
		int newCoinAmount = TotalcoinRewards * 2;
		PlayingData.Instance.AddCoins(TotalcoinRewards);
		MasterAudio.PlaySoundAndForget("sfx_bought_money");
		
		StartCoroutine(UpdateDoubleRewardSuccessfulX2Soon(oldCoinAmount, newCoinAmount));
	}

	private IEnumerator UpdateDoubleRewardSuccessfulX2Soon(int oldTotalCoin, int newTotalCoin) {
		totalRewardTextGRP.SetActive(false);
		doubleRewardQtyText.rectTransform.localScale = Vector3.zero;
		doubleRewardQtyText.rectTransform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
		// The end value is captured when To is called, and the setter then overwrites
		// newTotalCoin. The label counts from 0 up to the doubled sum over 1.5 s, for example "650
		// x 2 = 0" rising to "650 x 2 = 1300".
		DOTween.To(()=> 0, x=> newTotalCoin = x, newTotalCoin, 1.5f).OnUpdate(() => {
			doubleRewardTextGRP.SetActive(true);
			Util.SetText(doubleRewardQtyText, oldTotalCoin + " x 2 = " + newTotalCoin);
		}).SetEase(Ease.OutQuad);
		yield break;
	}
	
	void ScrollEffect()
	{
		switchoptiontimer -= Time.deltaTime;
		if(scrollertimer > 0f)
		{
			Util.SetActiveEx(buttons, false);
			scrollertimer -= Time.deltaTime;
			
			if(switchoptiontimer <= 0)
			{
				// The gap between switches grows as the spin runs down. With min 0.05 and max 0.5,
				// scrollertimer 5 gives 0.05 s, 2.5 gives 0.275 s, and a value near 0 gives almost
				// 0.5 s.
				switchoptiontimer = switchoptiontimemax - (switchoptiontimemax - switchoptiontimemin)*(scrollertimer/scrollertime);
				currentresult++;
				// Wraps the highlight over the slot count, so with three slots, slot 2 goes back
				// to 0.
				currentresult = currentresult % itemtext.Length;
			}
		}
		else
		{
			// This branch runs every frame after the spin ends, keeping the buttons and stats
			// shown and the reward panel hidden.
			Util.SetActiveEx(buttons, true);
			Util.SetActiveEx(rewardpanel, false);
			Util.SetActiveEx(statpanel, true);
		}
		
		if(scrollertimer <= 0 && currentresult == decidedresult)
		{
			selectorobject.color = new Color(0, 1, 0, 0.5f);
		}
		
		// currentresult must stay within scrollerpositions, which uses the same slot indices as
		// itemtext.
		selectorobject.gameObject.transform.position = scrollerpositions[currentresult].position;
	}

	private void UpdateWatchVideoButtonAvailable() 
	{
		Debug.Log("UpdateWatchVideoButtonAvailable() BEGIN ");
		bool isButtonAvailable = Advertisement.IsReady() && !tryingToWatchAd && !isRewardDoubled;
		Debug.Log("isButtonAvailable : " + isButtonAvailable);
		Debug.Log("UnityEngine.Advertisements.Advertisement.IsReady() : " + Advertisement.IsReady());
		Debug.Log("tryingToWatchAd : " + tryingToWatchAd);
		// SetActive is called only when the state changes, not on every frame.
		if (doubleRewardBtn.activeSelf != isButtonAvailable) {
			doubleRewardBtn.gameObject.SetActive(isButtonAvailable);
		}
		Debug.Log("UpdateWatchVideoButtonAvailable() END ");
	}

	private void Update() 
	{
		ScrollEffect();
		UpdateWatchVideoButtonAvailable();
		// watchedRewardAD is set outside this class. Both flags are cleared before paying, so the
		// doubling happens once per watched video.
		if (tryingToWatchAd && AdManager.Instance.watchedRewardAD) {
			AdManager.Instance.watchedRewardAD = false;
			tryingToWatchAd = false;
			DoubleReward();
			GameWorldEvent<WatchRewardVideoSuccessfulEvent>.Send(this, new WatchRewardVideoSuccessfulEvent());
			GA_Design.NewEvent("GameOverPanel:DoubleRewardFinishedWatching");
		}

		// The label is refreshed every frame so it follows the live coin counters.
		int rewardCoin = TotalcoinRewards;
		Util.SetText(doubleRewardGiveGoldText, "+" + rewardCoin);
	}
}
