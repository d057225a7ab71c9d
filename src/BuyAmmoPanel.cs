/*
 * A shop panel for bullets and grenades that pauses the game while open: enabling it sets time
 * scale 0 under the "AmmoPanel" key and shows prices, and disabling sets it back to 1. The
 * auto-buy toggles are saved to PlayerPrefs, and turning one on when stock is empty buys right
 * away. All purchases go through the static functions, which take coins from PlayingData and add
 * to WeaponController's reserve or GameData's grenades. Update redraws the counters every frame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Stores;
using GameSettingData;
using Selnetix.UnityEngine;

public class BuyAmmoPanel : MonoBehaviour
{
    [SerializeField]
    Text moneytxt;
    [SerializeField]
    Text bullettxt;
    [SerializeField]
    Text grenadetxt;
    [SerializeField]
    Text ammoPriceTxt;
    [SerializeField]
    Text grenadePriceTxt;
    [SerializeField]
    Toggle autoBuyBullet;
    [SerializeField]
    Toggle autoBuyGrenade;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        autoBuyBullet.isOn = PlayerPrefs.GetInt("autobuybullet", 0) == 1;
        autoBuyGrenade.isOn = PlayerPrefs.GetInt("autobuygrenade", 0) == 1;

        // Shows the price of a full clip (eachBulletCost times clipSize); a purchase may cost less
        // when coins run short.
        ammoPriceTxt.text = (WeaponController.Instance.eachBulletCost * WeaponController.Instance.clipSize).ToString();
        grenadePriceTxt.text = GameData.Instance.commondata.GrenadeCost.ToString();

        if (TimeScaleManager.Instance)
            TimeScaleManager.Instance.SetTimeScale(0, "AmmoPanel");
    }

    private void OnDisable()
    {
        if (TimeScaleManager.Instance)
            TimeScaleManager.Instance.SetTimeScale(1, "AmmoPanel");
    }

    public void ClickAutoBuyBullets()
    {
        if (autoBuyBullet.isOn)
        {
            PlayerPrefs.SetInt("autobuybullet", 1);
        }
        else
            PlayerPrefs.SetInt("autobuybullet", 0);

        // Turning the toggle on while total ammo is zero or below buys at once instead of waiting.
        if (autoBuyBullet.isOn)
            if (WeaponController.Instance.GetTotalAmmo() <= 0)
                BuyBullets();
    }

    public void ClickAutoBuyGrenades()
    {
        if (autoBuyGrenade.isOn)
        {
            PlayerPrefs.SetInt("autobuygrenade", 1);
        }
        else
            PlayerPrefs.SetInt("autobuygrenade", 0);

        if (autoBuyGrenade.isOn)
            if (GameData.Instance.grenades <= 0)
                BuyGrenades();
    }

    public void BuyBullets()
    {
        BuyBulletsStatic();

    }

    public void BuyGrenades()
    {
        BuyGrenadesStatic();
    }

    #region Buy Static Functions
    /// <summary>
    /// Buys clipSize minus bulletInReserve bullets; if coins fall short, it buys as many whole
    /// bullets as they cover, e.g. 25 coins at 10 each buys 2 and leaves 5.
    /// </summary>
    public static void BuyBulletsStatic(int bulletInReserve = 0)
    {
        var bulletCount = WeaponController.Instance.clipSize - bulletInReserve;
        var cost = bulletCount * WeaponController.Instance.eachBulletCost;
        if (PlayingData.Instance.coins >= cost)
        {
            PlayingData.Instance.coins -= cost;
            WeaponController.Instance.ammoInReserve += bulletCount;
        }
        else
        {
            var bulletCountPossible = PlayingData.Instance.coins / WeaponController.Instance.eachBulletCost;
            if (bulletCountPossible > 0)
            {
                PlayingData.Instance.coins -= bulletCountPossible * WeaponController.Instance.eachBulletCost;
                WeaponController.Instance.ammoInReserve += bulletCountPossible;
            }
        }
    }

    /// <summary>
    /// Unlike bullets there is no partial buy: with too few coins, nothing changes.
    /// </summary>
    public static void BuyGrenadesStatic()
    {
        var cost = GameData.Instance.commondata.GrenadeCost;
        if (PlayingData.Instance.coins >= cost)
        {
            PlayingData.Instance.coins -= cost;
            GameData.Instance.grenades++;
        }
    }
    #endregion

    /// <summary>
    /// Polling each frame keeps the counters current after purchases made anywhere, with no change
    /// events.
    /// </summary>
    void Update()
    {
        Util.SetText(moneytxt, PlayingData.Instance.coins.ToString());
        Util.SetText(bullettxt, WeaponController.Instance.GetTotalAmmo().ToString());
        Util.SetText(grenadetxt, GameData.Instance.grenades.ToString());
    }
}
