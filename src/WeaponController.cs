/*
 * Holds the player's weapon state (current and secondary weapon, clip and reserve ammo, stance,
 * fire, melee and aim flags) and turns button presses and keys into calls on the player and gun
 * controller. Each ammo assignment is written to PlayerPrefs under the current weapon's key, and
 * assigning currentWeapon reloads clip size, stored ammo and upgraded reload, fire and damage
 * stats. Update runs every frame: it reloads or auto-buys when the clip is empty, fires while a
 * fire flag is set, and starts or stops melee. Static Calculate methods derive stats from a
 * weapon's base data and its stored upgrade level.
 */
using Selnetix.UnityEngine;
using UnityEngine;
using AllIn1SpriteShader;
//Handles actions taken when pressing buttons associated with weapons.
public class WeaponController : MonoBehaviour {
	public enum STANCE {COMBAT, MOVEMENT};
	public enum DmgCalcType {BASE, EXTRA, TOTAL}
	public STANCE stance;
	/// <summary>
	/// Backing fields; go through the properties so the values are persisted.
	/// </summary>
	[HideInInspector]private int _ammoInClip = 0;
	[HideInInspector]private int _ammoInReserve = 0;
	[HideInInspector]public int clipSize;
	[HideInInspector]public int eachBulletCost = 1;
	private bool isMeleeing = false;
	private bool isFiringManual = false;
	private bool isFiringAutoFire = false;
	public bool isScoped = false;
	public bool isQuickAiming = false;
	public float reloadspeedratio;
	public float shootspeedratio;
	
	private GameDataEditor.GDEWeaponData _currentWeapon;

	public GameDataEditor.GDEWeaponData secondaryWeapon;
	
	public bool IsFiringWeapon() {
		return (isFiringManual || isFiringAutoFire);
	}
	
	public GameDataEditor.GDEWeaponData currentWeapon {
		get {return _currentWeapon; }
		// Even reassigning the same weapon reloads its stats and stored ammo; the value must not
		// be null, since LoadCurrWeapon reads its fields.
		set { 
			_currentWeapon = value;
			LoadCurrWeapon(_currentWeapon);
		}
	}
	
	public int ammoInClip {
		get { return _ammoInClip; }
		set {
			_ammoInClip = value;
			if (_currentWeapon != null) {
				// Same key format that LoadCurrWeapon reads back; with no current weapon the value
				// lives only in memory.
				PlayerPrefs.SetInt(_currentWeapon.Key + "_ammoinclip", _ammoInClip);
			}else{
				Debug.Log("no curr wpn");
			}
		}
	}
	
	public int ammoInReserve {
		get { return _ammoInReserve; }
		set {
			_ammoInReserve = value;
			if (_currentWeapon != null) {
				PlayerPrefs.SetInt(_currentWeapon.Key + "_ammoinreserve", _ammoInReserve);
			}else{
				Debug.Log("no curr wpn");
			}
		}
	}
	
	public int GetTotalAmmo() {
		return ammoInClip + ammoInReserve;
	}
	
	static private WeaponController instance_;
	
	static public WeaponController Instance {
		get {
			// Found in the scene on first access and cached; stays null if none exists.
			if (instance_ == null) {
				instance_ = FindObjectOfType<WeaponController>();
			}
			return instance_;
		}
	}
	
	public static float CalculateCriticalChance(string weaponkey, DmgCalcType type = DmgCalcType.TOTAL) {
		// An upgrade level never stored defaults to 1, which gives zero extra.
		int upgradeLevel = PlayerPrefs.GetInt(weaponkey + "_upgradelevel", 1);
		return CalculateCriticalChance(weaponkey,upgradeLevel,type);
	}
	
	public static float CalculateCriticalChance(string weaponkey, int upgradeLevel , DmgCalcType type = DmgCalcType.TOTAL) {
		// Level 1 is the base, so bonuses scale with level minus one: BaseCritChance 0.05,
		// CritPerLevel 0.01, level 4 gives 0.01*3+0.05 = 0.08.
		int actualUpgradeLevel = upgradeLevel-1;
		GameDataEditor.GDEWeaponData curWeapon = GameData.Instance.GetWeaponData(weaponkey);
		switch(type){
			case DmgCalcType.BASE:{
				return curWeapon.BaseCritChance;
			}
			case DmgCalcType.EXTRA:{
				return curWeapon.CritPerLevel * actualUpgradeLevel;
			}
			case DmgCalcType.TOTAL:{
				return curWeapon.CritPerLevel * actualUpgradeLevel + curWeapon.BaseCritChance;
			}
		}
		// Reached only for a value outside the enum.
		return 0;
	}
	
	public static float CalculateShotDamage(string weaponkey, DmgCalcType type = DmgCalcType.TOTAL) {
		int upgradeLevel = PlayerPrefs.GetInt(weaponkey + "_upgradelevel", 1);
		return CalculateShotDamage(weaponkey,upgradeLevel,type);
	}
	
	public static float CalculateShotDamage(string weaponkey, int upgradeLevel , DmgCalcType type = DmgCalcType.TOTAL) {
		int actualUpgradeLevel = upgradeLevel-1;
		GameDataEditor.GDEWeaponData curWeapon = GameData.Instance.GetWeaponData(weaponkey);
		switch(type){
			case DmgCalcType.BASE:{
				return curWeapon.ShotDamage;
			}
			case DmgCalcType.EXTRA:{
				return curWeapon.DamagePerLevel * actualUpgradeLevel;
			}
			case DmgCalcType.TOTAL:{
				return curWeapon.DamagePerLevel * actualUpgradeLevel + curWeapon.ShotDamage;
			}
		}
		return 0;
	}

	public  static float CalculateReloadTime(string weaponkey, DmgCalcType type = DmgCalcType.TOTAL) {
		int upgradeLevel = PlayerPrefs.GetInt(weaponkey + "_upgradelevel", 1);
		return CalculateReloadTime(weaponkey,upgradeLevel,type);
	}

	public static float CalculateReloadTime(string weaponkey, int upgradeLevel , DmgCalcType type = DmgCalcType.TOTAL) {
		int actualUpgradeLevel = upgradeLevel-1;
		GameDataEditor.GDEWeaponData curWeapon = GameData.Instance.GetWeaponData(weaponkey);

		switch(type){
			case DmgCalcType.BASE:{
				return curWeapon.ReloadTime;
			}
			case DmgCalcType.EXTRA:{
				return -(curWeapon.ReloadTimePerLevel * actualUpgradeLevel); //use minus so ratio >1 (smaller reload time, faster)
			}
			case DmgCalcType.TOTAL:{
				// ReloadTime 2, ReloadTimePerLevel 0.1, level 3 gives 2-0.2 = 1.8 s.
				return -(curWeapon.ReloadTimePerLevel * actualUpgradeLevel) + curWeapon.ReloadTime ;
			}
		}
		return 0;	
	}

	public  static float CalculateFireRate(string weaponkey, DmgCalcType type = DmgCalcType.TOTAL) {
		int upgradeLevel = PlayerPrefs.GetInt(weaponkey + "_upgradelevel", 1);
		return CalculateFireRate(weaponkey,upgradeLevel,type);
	}

	public static float CalculateFireRate(string weaponkey, int upgradeLevel , DmgCalcType type = DmgCalcType.TOTAL) {
		int actualUpgradeLevel = upgradeLevel-1;
		GameDataEditor.GDEWeaponData curWeapon = GameData.Instance.GetWeaponData(weaponkey);
		
		switch(type){
			case DmgCalcType.BASE:{
				return curWeapon.ShootCooldown;
			}
			case DmgCalcType.EXTRA:{
				return -(curWeapon.FireRatePerLevel * actualUpgradeLevel); //use minus so ratio >1 (smaller shootcooldown, faster)
			}
			case DmgCalcType.TOTAL:{
				// ShootCooldown 0.5, FireRatePerLevel 0.05, level 3 gives 0.5-0.1 = 0.4 s between
				// shots.
				return -(curWeapon.FireRatePerLevel * actualUpgradeLevel) + curWeapon.ShootCooldown;
			}
		}
		return 0;	
	}
	
	public static int CalculateGoldUpgradeCost(string weaponkey){
		int curLevel = PlayerPrefs.GetInt(weaponkey + "_upgradelevel", 1);
		GameDataEditor.GDEWeaponData curWeapon = GameData.Instance.GetWeaponData(weaponkey);
		// Grows with the square of the current level: base 100 at level 3 costs 900, truncated to
		// int.
		return (int)(curWeapon.UpgradeCostGoldBase * curLevel * curLevel);
	}
	
	public static int CalculateDiaUpgradeCost(string weaponkey){
		int curLevel = PlayerPrefs.GetInt(weaponkey + "_upgradelevel", 1);
		GameDataEditor.GDEWeaponData curWeapon = GameData.Instance.GetWeaponData(weaponkey);
		// Costs nothing below DiaStartLevel; at that level the factor is 1, so with start 5 and
		// base 10, level 5 costs 10 and level 7 costs 90.
		curLevel -= curWeapon.DiaStartLevel ;
		if (curLevel < 0) {
			return 0;
		} else {
			curLevel += 1;
			return (int)(curWeapon.UpgradeCostDiaBase * curLevel * curLevel);
		}
	}
	
	void Awake() {
	}

	public void SwitchOnAutoShoot() {
		isFiringAutoFire = true;
	}
	
	public void SwitchOffAutoShoot() {
		isFiringAutoFire = false;
	}

	public void SwitchToCombatStance() {
		stance = STANCE.COMBAT;
	}
	
	public void SwitchToMovementStance() {
		stance = STANCE.MOVEMENT;
	}

	public void Reset(){
		isFiringManual = false;
		// Tops up the clip from reserve, auto-buys grenades if none are left and the setting is
		// on, then re-equips the current weapon on the gun controller.
		ReloadAmmoNow ();
		if (GameData.Instance.grenades == 0 && PlayerPrefs.GetInt("autobuygrenade", 0) == 1) {
			BuyAmmoPanel.BuyGrenadesStatic();
		}

		FPSController guncontrol = GameController.Instance.player.guncontroller;
		guncontrol.SwitchToWeapon(currentWeapon);
	}
	
	public void ClipToReserve() {
		if(ammoInClip>0){
			ammoInReserve += ammoInClip;
			ammoInClip= 0;
		}
	}
	
	public int GetNumberOfAmmoToReload() {
		// Needed rounds capped by reserve and floored at zero when the clip is over size: clip
		// size 30, 25 loaded, 3 in reserve gives 3.
		int neededNumberOfAmmo = clipSize - ammoInClip;
		if (ammoInReserve < neededNumberOfAmmo) {
			neededNumberOfAmmo = ammoInReserve;
		}
		if (neededNumberOfAmmo < 0) {
			neededNumberOfAmmo = 0;
		}
		return neededNumberOfAmmo;
	}
	
	public void ReloadOneAmmoNow() {
		int neededNumberOfAmmo = 1;
		if (ammoInReserve >= neededNumberOfAmmo) {
			// Moves a single round with no check against clipSize.
			ammoInClip++;
			ammoInReserve -= neededNumberOfAmmo;
		}
	}
	
	public void ReloadAmmoNow() {
		// Clip size 30, 10 loaded, 12 in reserve gives 22 and 0. If the clip is over size, needed
		// is negative, so the clip is set to clipSize and the excess goes back to reserve.
		int neededNumberOfAmmo = clipSize - ammoInClip;
		if ( ammoInReserve >= neededNumberOfAmmo) {
			ammoInClip = clipSize;
			ammoInReserve -= neededNumberOfAmmo;
		} else {
			ammoInClip += ammoInReserve;
			ammoInReserve = 0;
		}
	 }

	/// <summary>
	/// Works only on the stored PlayerPrefs values through PPKey, using the weapon's base ClipSize
	/// without the passive bonus; the in-memory ammo fields are not touched.
	/// </summary>
	public void FillClipForWeapon(GameDataEditor.GDEWeaponData wpn) {
		string eachKey = wpn.Key;
		int ammoinreserve = PlayerPrefs.GetInt(PPKey.AMMO_IN_RESERVE(eachKey),0);
		int ammoinclip = PlayerPrefs.GetInt(PPKey.AMMO_IN_CLIP(eachKey),0);
		int clipSize = wpn.ClipSize;
		int neededNumberOfAmmo = (ammoinclip < clipSize) ? clipSize - ammoinclip : 0;
		neededNumberOfAmmo = ((neededNumberOfAmmo < 0) ? 0 : neededNumberOfAmmo);
		// Transfers the smaller of needed and reserve.
		int ammoTransferred = ((ammoinreserve > neededNumberOfAmmo) ? neededNumberOfAmmo : ammoinreserve);
		ammoinclip += ammoTransferred;
		ammoinreserve -= ammoTransferred;
		PlayerPrefs.SetInt(PPKey.AMMO_IN_CLIP(eachKey),ammoinclip);
		PlayerPrefs.SetInt(PPKey.AMMO_IN_RESERVE(eachKey),ammoinreserve);
	}

	public void FillClipForWeapons() {
		if (currentWeapon != null) {
			FillClipForWeapon (currentWeapon);
		}
		if (secondaryWeapon != null) {
			FillClipForWeapon (secondaryWeapon);
		}
	}

	private void LoadCurrWeapon(GameDataEditor.GDEWeaponData dat) {
		isScoped = false;
		// Base clip scaled by the passive amount and truncated: ClipSize 30 with 0.2 gives 36;
		// with no GameController the bonus is 0.
		clipSize = (int)((float)dat.ClipSize * (1+ (GameController.Instance ? GameController.Instance.GetPassiveAmount(GameDataEditor.Enums.PassiveSkill.passiveskill4) : 0f)));
		float animReloadTime = dat.AnimationReloadTime;
		float animFireTime = dat.AnimationShootTime;
		eachBulletCost = dat.SingleBulletCost;

		string eachKey = dat.Key;

		// Each assignment writes back to PlayerPrefs. Ammo above the new clip size moves to
		// reserve, e.g. 36 stored with clipSize 30 leaves 30 and adds 6 to reserve.
		ammoInReserve = PlayerPrefs.GetInt(eachKey + "_ammoinreserve",0);
		ammoInClip = PlayerPrefs.GetInt(eachKey + "_ammoinclip",0);
		if(ammoInClip>clipSize){
			int over = ammoInClip - clipSize;
			ammoInClip = clipSize;
			ammoInReserve += over;
		}
		if (GameController.Instance && GameController.Instance.player) {
			GameController.Instance.player.reloadTime = CalculateReloadTime (dat.Key,DmgCalcType.TOTAL);
			GameController.Instance.player.shootCooldownTime = CalculateFireRate (dat.Key,DmgCalcType.TOTAL);
			// Animation length over actual time: 2 s animation with 1.6 s reload gives 1.25.
			reloadspeedratio = animReloadTime / GameController.Instance.player.reloadTime;
			shootspeedratio = animFireTime / GameController.Instance.player.shootCooldownTime;
			GameController.Instance.player.bulletdamage = CalculateShotDamage (dat.Key,DmgCalcType.TOTAL);
		}
	}
	
	public void GrenadeButton() {
		if (GameController.Instance.IsGameOver) {
			return;
		}
		// Throws when a grenade is in stock, auto-buying once stock hits zero; with none, auto-buy
		// then throw only if the purchase left stock, otherwise open the ammo panel.
		if (!GameController.Instance.player.IsThrowingGrenade()) {
			if (GameData.Instance.grenades > 0) {
				GameData.Instance.grenades--;
				GameController.Instance.player.Grenade();
				if ((GameData.Instance.grenades == 0) && (PlayerPrefs.GetInt("autobuygrenade", 0) == 1)) {
					BuyAmmoPanel.BuyGrenadesStatic();
				}
			} else if (PlayerPrefs.GetInt("autobuygrenade", 0) == 1) {
				BuyAmmoPanel.BuyGrenadesStatic();
				if (GameData.Instance.grenades > 0) {
					GameData.Instance.grenades--;
					GameController.Instance.player.Grenade();
				}
			} else {
				GameUi.Instance.ShowAmmoPanel();				
			}
		}
	}
	
	public void ShootButtonDown() {
		isFiringManual = true;
	}
	
	public void ShootButtonUp() {
		isFiringManual = false;
	}
	
		public void MeleeButtonDown() {
		isMeleeing = true;
	}
	
	public void MeleeButtonUp() {
		isMeleeing = false;
	}
	
	public void FireOneBullet() {		
	  ammoInClip--;		
	  // One clip round spawns projectilePerShot projectiles, e.g. 8 Shoot calls for a value of 8.
	  int numProj = GameController.Instance.player.guncontroller.playerWeapons.CurrentWeaponBehaviorComponent.projectilePerShot;
	  
	  for(int i=0;i<numProj;i++){
		  GameController.Instance.player.Shoot();

	  }
	  
	}

	private void ShootAction() {
		if (GameController.Instance.IsGameOver) {
			return;
		}
		// Firing effects stop on an empty clip before the busy checks, so they stop even while
		// reloading or on cooldown.
		if(ammoInClip <= 0){
			GameController.Instance.player.guncontroller.StopFiring();
		}
		if (!GameController.Instance.player.IsThrowingGrenade()
		    && !GameController.Instance.player.IsReloading()
		    && !GameController.Instance.player.IsShootOnCooldown()
		    && !GameController.Instance.player.IsSwitchingWeapon()
		    && !GameController.Instance.player.IsSwingingMeleeWeapon()) {


			if (ammoInClip > 0) {
				GameController.Instance.player.guncontroller.CancelReload();
				GameController.Instance.player.guncontroller.Fire();

			} else {
				GameController.Instance.player.guncontroller.StopFiring();
				int totalammo = ammoInClip + ammoInReserve;
				// With auto-buy on, a clip's worth in total means reload; otherwise bullets are
				// bought with the current total passed in.
				if (PlayerPrefs.GetInt("autobuybullet", 0) == 1) {
					if (totalammo >= Instance.clipSize) {
						ReloadButton ();
					} else {
						BuyAmmoPanel.BuyBulletsStatic(totalammo);										
					}
				} else {
					if (ammoInReserve>0) {
						ReloadButton ();
					} else {
						GameUi.Instance.ShowAmmoPanel();
					}
				}
			}
		}
	}
	
	public void ReloadButton() {
		if (GameController.Instance.IsGameOver) {
			return;
		}
		if (!GameController.Instance.player.IsThrowingGrenade()
		    && !GameController.Instance.player.IsReloading()
		    && !GameController.Instance.player.IsSwitchingWeapon()
		    && !GameController.Instance.player.IsSwingingMeleeWeapon()) {
			
			int totalammo = ammoInReserve + ammoInClip;
			// A full clip does nothing.
			if (ammoInClip < clipSize) {
				// not full
				if (PlayerPrefs.GetInt("autobuybullet", 0) == 1) {
					if (totalammo >= clipSize) {
						//enough ammo to fill
						GameController.Instance.player.Reload();
					} else {
						//not enough ammo to fill
						BuyAmmoPanel.BuyBulletsStatic(totalammo);
						//now reload remaining
						if (ammoInReserve>0) {
							// Reserve is checked again after buying, since the purchase may have
							// added rounds.
							GameController.Instance.player.Reload();
						}
					}
				} else {
					if (ammoInReserve>0) {
						GameController.Instance.player.Reload();
					} else {
						GameUi.Instance.ShowAmmoPanel();
					}
				}
			}
		}
	}
	
	public void QuickAimButton() {
		// Toggles rather than holds.
		isQuickAiming = !isQuickAiming;
	}
	
	public void ScopeButton() {
		if (GameController.Instance.player.IsSwitchingWeapon()
			|| GameController.Instance.player.IsThrowingGrenade()
			|| GameController.Instance.player.IsSwingingMeleeWeapon()
			) {
			return;
		}
		isScoped = !isScoped;
	}
	
	public void ChangeWeaponButton() {
		if(GameController.Instance.player.IsSwitchingWeapon()
		   ||GameController.Instance.player.IsThrowingGrenade()
		   ||GameController.Instance.player.IsSwingingMeleeWeapon()){
			return;
		}
		
		// Cooldown and reload cancel apply even without a secondary weapon.
		GameController.Instance.player.SwitchCooldown();
		GameController.Instance.player.guncontroller.CancelReload();
		if (secondaryWeapon != null) {
			GameDataEditor.GDEWeaponData tmp = currentWeapon;
			// Assigning currentWeapon runs LoadCurrWeapon for the swapped-in weapon; the stored
			// slot then flips between 1 and 2, default 1 becoming 2.
			currentWeapon = secondaryWeapon;
			secondaryWeapon = tmp;
			GameController.Instance.player.reloadTimer = 0;
			FPSController guncontrol = GameController.Instance.player.guncontroller;
			guncontrol.SwitchToWeapon(currentWeapon);

			int lastactiveweaponslot = PlayerPrefs.GetInt("lastactiveweaponslot", 1);
			lastactiveweaponslot = ((lastactiveweaponslot == 1) ? 2 : 1);
			PlayerPrefs.SetInt("lastactiveweaponslot", lastactiveweaponslot);
		}
	}
	
	void Update () {

		if (Input.GetKeyDown (KeyCode.Z)) {
			ScopeButton();
		}
		
		if (Input.GetKeyDown (KeyCode.Space)) {
			// Space toggles manual fire, while the shoot buttons set it on press and clear it on
			// release.
			isFiringManual = !isFiringManual;
		}
		
		if (Time.timeSinceLevelLoad < 0.5f) {
			// Keeps the switch cooldown active for the first half second after a level loads.
			GameController.Instance.player.SwitchCooldown();
		}
		// Handles an empty clip automatically once the player is idle: auto-buys if short of a
		// full clip, then reloads whenever reserve has rounds.
		if (ammoInClip == 0 
		    && !GameController.Instance.player.IsReloading()
		    && !GameController.Instance.player.IsShootOnCooldown()
		    && !GameController.Instance.player.IsSwitchingWeapon()) {
			int totalammo = ammoInClip + ammoInReserve;
			if ((PlayerPrefs.GetInt("autobuybullet", 0) == 1) 
				&& (totalammo < clipSize) ) {
				BuyAmmoPanel.BuyBulletsStatic(totalammo);
			}
			if (ammoInReserve>0) {
				ReloadButton();
				GameController.Instance.player.guncontroller.StopFiring();
			}
		}
		
		if (IsFiringWeapon()) {
			// Runs every frame a fire flag is set; its own checks decide whether a shot happens.
			ShootAction();
		} else {
			GameController.Instance.player.guncontroller.StopFiring();
		}
		
		if (isMeleeing) {
			GameController.Instance.player.MeleeAttackStart();
		} else {
			GameController.Instance.player.MeleeAttackStop();
		}
	}
	
}
