/*
 * Runs the armor shop panel, where the player repairs armor back to full and buys armor level
 * upgrades with coins. When coins run short, the purchase is handed to the gem-for-gold sub-panel.
 * Each frame, Update redraws the bar, the prices and the button states from GameData and the
 * "armorlevel" PlayerPrefs key. Upgrading raises that stored level, so the next frame shows the
 * new level's price.
 */
using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;

public class ArmorPanel : MonoBehaviour
{
	[SerializeField]
	private Text armorAmt;

	[SerializeField]
	private Button armorbtn;

	[SerializeField]
	private Button uparmorbtn;

	[SerializeField]
	private Text armorbtntxt;

	[SerializeField]
	private Text upbtntxt;

	[SerializeField]
	private Slider armorbar;

	public BuyGoldWithGemSubPanel buyGoldWithGemSubPanel;
	public GetMoreGemSubPanel getMoreGemSubPanel;
	public AttributeDisplay upgradeAttributeDisplay;

	public void RepairArmor ()
	{
		float currentarmor = GameData.Instance.armor;
		float maxarmor = Util.CalculateMaxArmor ();
		// Repair price is ArmorCost per missing point, truncated to int: ArmorCost 2, max 100,
		// current 73.5 gives 2 * 26.5 = 53.
		int cost = (int)(GameData.Instance.commondata.ArmorCost * (maxarmor - currentarmor));

		// The same completion action serves both paths; coins are only deducted here in the
		// direct-payment branch, while the other branch passes the full cost to AskBuyMissingGold.
		UnityEngine.Events.UnityAction success = () => {
			GameData.Instance.armor = maxarmor;
			GameWorldEvent<RepairArmorEvent>.Send (this, new RepairArmorEvent ());
		};

		if(PlayingData.Instance.coins >= cost) {
			PlayingData.Instance.coins -= cost;
			success();
		} else {
			buyGoldWithGemSubPanel.AskBuyMissingGold (cost, success);
		}
	}

	public void UpgradeArmor()
	{
		// The armor level lives in PlayerPrefs and starts at 0, and the price is the UpgradeCost
		// of the current level, not the next.
		int currentArmorLevel = PlayerPrefs.GetInt ("armorlevel", 0);
		int cost = GameData.Instance.GetArmorData (currentArmorLevel).UpgradeCost;

		UnityEngine.Events.UnityAction success = () => {
			// Increments the captured local, so the saved level is one above the level read when
			// the upgrade was started.
			currentArmorLevel++;
			PlayerPrefs.SetInt("armorlevel", currentArmorLevel);
			GameWorldEvent<UpgradeArmorEvent>.Send (this, new UpgradeArmorEvent ());
		};
		
		if (PlayingData.Instance.coins >= cost) {
			PlayingData.Instance.coins -= cost;
			success ();
		} else {
			buyGoldWithGemSubPanel.AskBuyMissingGold (cost, success);
		}
	}

	private void Update()
	{
		float currentarmor = GameData.Instance.armor;
		float maxarmor = GameData.Instance.maxarmor;
		
		// The slider works on a 0 to 1 scale, so the value is the fraction of max armor.
		armorbar.maxValue = 1;
		armorbar.value = currentarmor / maxarmor;
		Util.SetText (armorAmt, currentarmor.ToString("f0")+" / "+ maxarmor);
		
		// At full armor the repair button is hidden. Below full, it is shown with the same price
		// formula RepairArmor charges.
		if(currentarmor >= maxarmor) {
			armorbtn.interactable = false;
			Util.SetText (armorbtntxt, "MAX");
			armorbtn.gameObject.SetActive(false);
		} else {
			armorbtn.interactable = true;
			armorbtn.gameObject.SetActive(true);
			int cost = (int)(GameData.Instance.commondata.ArmorCost * (maxarmor - currentarmor));
			Util.SetText (armorbtntxt, cost.ToString());
		}

		int armorlevel = PlayerPrefs.GetInt ("armorlevel", 0);
		
		// At or above the top level from GetMaxArmorLevel, the upgrade button is hidden. Otherwise
		// its label shows the current level's UpgradeCost.
		if(armorlevel >= GameData.Instance.GetMaxArmorLevel()) {
			uparmorbtn.interactable = false;
			uparmorbtn.gameObject.SetActive(false);
			Util.SetText (upbtntxt, "MAX");
		} else {
			uparmorbtn.interactable = true;
			uparmorbtn.gameObject.SetActive(true);
			int cost = GameData.Instance.GetArmorData(armorlevel).UpgradeCost;
			Util.SetText (upbtntxt, cost.ToString());
		}

		armorlevel = PlayerPrefs.GetInt ("armorlevel", 0);
		upgradeAttributeDisplay.UpdateUI (armorlevel, 0, GameData.Instance.GetMaxArmorLevel (), true, false);
	}
}
