/*
 * In-game HUD. The Show and Hide methods toggle overlay panels, with the pause methods also
 * setting GameController's pause flag. Each frame, Update polls GameController, WeaponController
 * and GameData to drive the survival countdown, ammo text, crosshair and scope overlays, stance
 * button groups and the coin counter. Once a player exists, it subscribes to HP and armor change
 * events; their handlers tween normalized values, which Update copies into the sliders. OnDestroy
 * removes those subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class GameUi : MonoBehaviour {

	[SerializeField]
	GameObject combatStanceGrp;
	[SerializeField]
	GameObject movementStanceGrp;

	[SerializeField]
	GameObject moveregion;
	[SerializeField]
	Button meleebtn;
	
	[SerializeField]
	Button movestancebtn;
	[SerializeField]
	Button combatstancebtn;
	
	[SerializeField]
	Button shootbtn;
	[SerializeField]
	Button reloadbtn;
	
	[SerializeField]
	Button healbtn;
	[SerializeField]
	Button grenadebtn;
	[SerializeField]
	Button ultbtn;
	[SerializeField]
	Button switchweaponbtn;
	[SerializeField]
	Button scopebtn;

	[SerializeField]
	Slider hpbar;
	[SerializeField]
	Slider armorbar;

	[SerializeField]
	Text ammotxt;

	[SerializeField]
	GameObject crosshair;
	[SerializeField]
	GameObject crosshairZoomed;

	[SerializeField]
	GameObject missionComplete;

	[SerializeField]
	GameObject survivepanel;
	[SerializeField]
	Text survivetimetxt;

	[SerializeField]
	GameObject activeskillbg;

	[SerializeField]
	GameObject bloodbg;

	[SerializeField]
	GameObject scopebg;

	[SerializeField]
	GameObject fader;

	[SerializeField]
	GameObject unfader;

	[SerializeField]
	GameObject rankUpPanel;
	[SerializeField]
	GameObject gameOverPanel;
	[SerializeField]
	GameObject buyAmmoPanel;
	[SerializeField]
	GameObject pausePanel;
	[SerializeField]
	GameObject watchVideoPreventDeathPanel;

	[SerializeField]
	QuestComplete questCompletePanel;

	[SerializeField]
	Text extraCoinGainText;

	[SerializeField]
	BloodSplatterEngine bloodSplatterEngine;

	[SerializeField]
	GameObject exitInteractionContext;

	float armortweenerval = 0f;
	float hptweenerval = 0f;

	private bool isRegisteredPlayer = false;

	/// <summary>
	/// The instance is cached on first access by searching the scene. If no GameUi exists it stays
	/// null and is searched for again on the next call.
	/// </summary>
	static GameUi instance_;
	
	public static GameUi Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = FindObjectOfType<GameUi>();
			}
			return instance_;
		}
	}

	/// <summary>
	/// Called from Start. Zeroing the tween values leaves both bars empty until Update registers
	/// with the player and loads the current HP and armor.
	/// </summary>
	public void Reset() 
	{
		activeskillbg.SetActive(false);
		missionComplete.SetActive(false);
		scopebg.SetActive(false);
		bloodbg.SetActive(false);
		gameOverPanel.SetActive(false);
		buyAmmoPanel.SetActive(false);
		fader.SetActive(false);
		unfader.SetActive(true);
		rankUpPanel.SetActive(false);

		armortweenerval = 0;
		hptweenerval = 0;
	}
	
	public void ActiveSkillEffect(Color col, bool ison) 
	{
		Util.SetActiveEx(activeskillbg, ison);
	}
	
	public void BleedFx()
	{
		bloodbg.SetActive(true);
		bloodSplatterEngine.Animate();
	}

	public void ShowMissionComplete()
	{
		missionComplete.SetActive(true);
	}

	/// <summary>
	/// The rank-up panel is closed first, so only the game-over panel sits over the fader.
	/// </summary>
	public void ShowGameOverPanel() 
	{
		rankUpPanel.SetActive(false);
		gameOverPanel.SetActive(true);
		fader.SetActive(true);
	}

	public void ShowRankUpPanel() 
	{
		rankUpPanel.SetActive(true);
		fader.SetActive(true);
	}

	public void ShowAmmoPanel() 
	{
		buyAmmoPanel.SetActive(true);
	}



	public void ShowPausePanel() 
	{
		GameController.Instance.isPaused = true;
		pausePanel.SetActive(true);
	}
	
	public void HidePausePanel() 
	{
		GameController.Instance.isPaused = false;
		pausePanel.SetActive(false);
	}

	public void ShowWatchVideoPreventDeathPanel() {
		watchVideoPreventDeathPanel.SetActive(true);
	}
	
	public void CompleteQuest(int diamonds, int coins) {
		questCompletePanel.gameObject.SetActive(true);
		questCompletePanel.CompleteQuest(diamonds, coins);
	}
	
	void Start () 
	{
		Reset();
	}

	/// <summary>
	/// Both singletons are null-checked because either may already be gone during scene teardown.
	/// Unsubscribing stops the events from calling into a destroyed panel.
	/// </summary>
	private void OnDestroy() 
	{
		if (GameController.Instance != null && GameController.Instance.player != null) {
			GameController.Instance.player.OnPlayerHPChanged -= OnPlayerHPChanged;
		}
		if (GameData.Instance != null) {
			GameData.Instance.OnPlayerArmorChanged -= OnPlayerArmorChanged;
		}
	}

	/// <summary>
	/// Tweens the displayed HP fraction from its current value over 1 s; for example, 50 of 200 HP
	/// tweens toward 0.25. Update copies the value into hpbar.
	/// </summary>
	private void OnPlayerHPChanged(float newValue) {
		float hpPct = newValue / GameController.Instance.player.maxhp;
		DOTween.To(()=> this.hptweenerval, x=> this.hptweenerval = x, hpPct, 1.0f).SetEase(Ease.OutQuad);
	}
	
	private void OnPlayerArmorChanged(float newValue) {
		float armorPct = newValue / GameData.Instance.maxarmor;
		DOTween.To(()=> this.armortweenerval, x=> this.armortweenerval = x, armorPct, 1.0f).SetEase(Ease.OutQuad);
	}
	
	void Update () 
	{
		// Lazy initialization
		if (!isRegisteredPlayer) {
			// Register for change notifications
			if (GameController.Instance.player != null) {
				// Registration waits until GameController has a player. Both bar values are then
				// seeded with the current fractions, so the bars start there without a tween.
				GameController.Instance.player.OnPlayerHPChanged += OnPlayerHPChanged;
				GameData.Instance.OnPlayerArmorChanged += OnPlayerArmorChanged;

				isRegisteredPlayer = true;
				hptweenerval = GameController.Instance.player.hp / GameController.Instance.player.maxhp;
				armortweenerval = GameData.Instance.armor / GameData.Instance.maxarmor;
			}
		}

		GameDataEditor.GDERoundData roundData = GameData.Instance.GetRoundData(GameEnvironment.RoundId);
		// Round type 2 shows a mm:ss survival countdown, where 125 seconds reads 02:05. It appears
		// only while time remains and the game is PLAYING.
		if(roundData.GameType == 2) {
			TimeSpan span = TimeSpan.FromSeconds(GameController.Instance.survivaltimer);
			if(GameController.Instance.survivaltimer > 0 && GameController.Instance.State == GameController.GameState.PLAYING)
			{
				Util.SetActiveEx(survivepanel, true);
				survivetimetxt.text = String.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
			}
			else
			{
				Util.SetActiveEx(survivepanel, false);
			}
		} else {
			Util.SetActiveEx(survivepanel, false);
		}

		// The bars work on fractions from 0 to 1, so maxValue is pinned to 1.
		hpbar.maxValue = 1f;
		hpbar.value = hptweenerval;
		
		armorbar.maxValue = 1f;
		armorbar.value = armortweenerval;
		
		Util.SetText(ammotxt,WeaponController.Instance.ammoInClip + "/" + WeaponController.Instance.ammoInReserve);

		// The switch button is hidden when there is no secondary weapon, and this method never
		// shows it again.
		if (WeaponController.Instance.secondaryWeapon == null) {
			Util.SetActiveEx(switchweaponbtn.gameObject, false);
		}
		
		// Scoped with a real scope (HasScope 1) shows the scope overlay and no crosshair, and
		// scoped without one shows the zoomed crosshair. Quick aiming shows the plain crosshair,
		// and otherwise no crosshair is shown.
		if(WeaponController.Instance.isScoped)
		{
			if(WeaponController.Instance.currentWeapon.HasScope == 1)
			{
				Util.SetActiveEx(scopebg, true);
				Util.SetActiveEx(crosshair, false);
				Util.SetActiveEx(crosshairZoomed, false);
			}
			else
			{
				Util.SetActiveEx(scopebg, false);
				Util.SetActiveEx(crosshair, false);
				Util.SetActiveEx(crosshairZoomed, true);
			}
		}
		else if(WeaponController.Instance.isQuickAiming)
		{
			Util.SetActiveEx(crosshair, true);
			Util.SetActiveEx(scopebg, false);
			Util.SetActiveEx(crosshairZoomed, false);
		}
		else
		{
			Util.SetActiveEx(crosshair, false);
			Util.SetActiveEx(scopebg, false);
			Util.SetActiveEx(crosshairZoomed, false);
		}
		
		// Any other stance leaves both groups and the move region as they were.
		switch(WeaponController.Instance.stance)
		{
			case WeaponController.STANCE.COMBAT:
				Util.SetActiveEx(combatStanceGrp, true);
				Util.SetActiveEx(movementStanceGrp, false);
				
				Util.SetActiveEx(moveregion, false);
				break;
			case WeaponController.STANCE.MOVEMENT:
				Util.SetActiveEx(combatStanceGrp, false);
				Util.SetActiveEx(movementStanceGrp, true);
				
				Util.SetActiveEx(moveregion, true);
				break;
		}

		Util.SetActiveEx(exitInteractionContext, GameController.Instance.isOnExit);

		// Shows the live total of kill and headshot coins.
		Util.SetText(extraCoinGainText, (GameController.Instance.killedcoinscounter + GameController.Instance.hscoinscounter).ToString());
	}
}
