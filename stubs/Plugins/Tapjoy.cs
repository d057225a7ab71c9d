// Stand-in for the Tapjoy Unity SDK (offerwall): content is ready once requested, showing it is only logged, and the currency balance holds only what AwardCurrency put there.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        const string currencyName = "Gems";
        static int balance;

        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string, int> OnSpendCurrencyResponse;

        public static void GetCurrencyBalance()
        {
            if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(currencyName, balance);
        }

        /// <summary>
        /// Here the balance drops at once, may go below zero, and the response event fires before
        /// the call returns; the real SDK asks Tapjoy's server and answers later, sending a spend
        /// the balance cannot cover to a separate failure event.
        /// </summary>
        public static void SpendCurrency(int amount)
        {
            balance -= amount;
            if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(currencyName, balance);
        }

        public static void AwardCurrency(int amount)
        {
            balance += amount;
        }
    }

    public class TJPlacement
    {
        string name;
        bool contentReady;

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement { name = placementName };
        }

        /// <summary>
        /// Content is ready at once here and no request event fires; the real SDK fetches the
        /// placement over the network and reports the outcome through its placement callbacks.
        /// </summary>
        public void RequestContent()
        {
            contentReady = true;
        }

        public bool IsContentReady()
        {
            return contentReady;
        }

        public void ShowContent()
        {
            Debug.Log("Tapjoy: showing content of placement " + name);
            contentReady = false;
        }
    }
}
