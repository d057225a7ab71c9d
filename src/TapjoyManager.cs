using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Selnetix.UnityEngine;
using TapjoyUnity;
using UnityEngine;

/// <summary>
/// The game's offerwall wrapper over Tapjoy. Each PLACEMENT is a Tapjoy placement of the same name,
/// requested on first use and again after each showing. Currency earned on the offerwall is spent
/// and paid to the player as diamonds.
/// </summary>
public class TapjoyManager : SingletonMonoBehavior<TapjoyManager>
{
    public enum PLACEMENT
    {
        OFFERWALL,
        GAME_OPEN
    }

    Dictionary<PLACEMENT, TJPlacement> placements = new Dictionary<PLACEMENT, TJPlacement>();
    int rewardBeingSpent;

    void OnEnable()
    {
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
    }

    void OnDisable()
    {
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
    }

    TJPlacement GetPlacement(PLACEMENT which)
    {
        TJPlacement placement;
        if (!placements.TryGetValue(which, out placement))
        {
            placement = TJPlacement.CreatePlacement(which.ToString());
            placement.RequestContent();
            placements[which] = placement;
        }
        return placement;
    }

    public bool IsPlacementContentReady(PLACEMENT which)
    {
        return GetPlacement(which).IsContentReady();
    }

    public void ShowPlacementContent(PLACEMENT which)
    {
        TJPlacement placement = GetPlacement(which);
        if (placement.IsContentReady())
        {
            placement.ShowContent();
            // Shown content is used up, so the next showing needs a fresh request.
            placement.RequestContent();
        }
    }

    /// <summary>
    /// Asks for the balance; a positive balance is spent, and once the spend is confirmed the same
    /// amount is paid in diamonds.
    /// </summary>
    public void CheckForIncomingReward()
    {
        Tapjoy.GetCurrencyBalance();
    }

    void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        if (balance > 0 && rewardBeingSpent == 0)
        {
            rewardBeingSpent = balance;
            Tapjoy.SpendCurrency(balance);
        }
    }

    void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        int amount = rewardBeingSpent;
        rewardBeingSpent = 0;
        if (amount > 0)
        {
            MasterAudio.PlaySoundAndForget("sfx_bought_money");
            PlayingData.Instance.AddDiamonds(amount);
            GameWorldEvent<TapjoyRewardSuccessfulEvent>.Send(this, new TapjoyRewardSuccessfulEvent());
        }
    }
}
