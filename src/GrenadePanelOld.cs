/*
 * Grenade shop panel. Each Buy method spends diamonds on a fixed bundle, adds it to GameData's
 * grenade count and plays the shop text effect, or opens the more-gold panel when diamonds fall
 * short. Update keeps the count label current.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GrenadePanelOld : MonoBehaviour 
{
	[SerializeField]
	Text currgrenades;

	void Start () 
	{
	}
	
	void Update () 
	{
		Util.SetText(currgrenades, " x " + GameData.Instance.grenades.ToString());
	}

	public void Buy1Grenades()
	{
		// Bigger bundles cost less per grenade: 10 diamonds singly, 8 in fives, 7 in tens and 5 in
		// fifties.
		int price = 10;
		int amount = 1;

		// The >= check lets an exact balance buy, and nothing is spent when the check fails.
		if(PlayingData.Instance.diamonds >= price)
		{
			PlayingData.Instance.diamonds -= price;
			GameData.Instance.grenades += amount;
			
			ShopPanel.Instance.TextEffect(currgrenades.transform.position, amount);
		}
		else
		{
			MasterCanvas.Instance.moreGoldPanel.SetActive(true);
		}
	}

	public void Buy5Grenades()
	{
		int price = 40;
		int amount = 5;
		
		if(PlayingData.Instance.diamonds >= price)
		{
			PlayingData.Instance.diamonds -= price;
			GameData.Instance.grenades += amount;

			ShopPanel.Instance.TextEffect(currgrenades.transform.position, amount);
		}
		else
		{
			MasterCanvas.Instance.moreGoldPanel.SetActive(true);
		}
	}

	public void Buy10Grenades()
	{
		int price = 70;
		int amount = 10;
		
		if(PlayingData.Instance.diamonds >= price)
		{
			PlayingData.Instance.diamonds -= price;
			GameData.Instance.grenades += amount;

			ShopPanel.Instance.TextEffect(currgrenades.transform.position, amount);
		}
		else
		{
			MasterCanvas.Instance.moreGoldPanel.SetActive(true);
		}
	}

	public void Buy50Grenades()
	{
		int price = 250;
		int amount = 50;
		
		if(PlayingData.Instance.diamonds >= price)
		{
			PlayingData.Instance.diamonds -= price;
			GameData.Instance.grenades += amount;
			
			ShopPanel.Instance.TextEffect(currgrenades.transform.position, amount);
		}
		else
		{
			MasterCanvas.Instance.moreGoldPanel.SetActive(true);
		}
	}
}
