using Selnetix.Business;
using Selnetix.UnityEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Offers the gold a purchase is missing for gems. Buying spends the gems, adds the missing gold,
/// pays the whole cost and runs the purchase's success action; GetMoreGemSubPanel opens when the
/// gems fall short too.
/// </summary>
public class BuyGoldWithGemSubPanel : MonoBehaviour
{
    [SerializeField] Text missingGoldText;
    [SerializeField] Text gemCostText;
    [SerializeField] GetMoreGemSubPanel getMoreGemSubPanel;

    int cost;
    int missingGold;
    int gemCost;
    UnityAction onBought;

    public void AskBuyMissingGold(int cost, UnityAction success)
    {
        this.cost = cost;
        onBought = success;
        missingGold = cost - PlayingData.Instance.coins;
        gemCost = GemToGoldExchange.CalculateGem(missingGold);
        Util.SetText(missingGoldText, missingGold.ToString());
        Util.SetText(gemCostText, gemCost.ToString());
        gameObject.SetActive(true);
    }

    public void BuyButton()
    {
        PlayingData data = PlayingData.Instance;
        if (data.diamonds < gemCost)
        {
            getMoreGemSubPanel.gameObject.SetActive(true);
            return;
        }

        data.diamonds -= gemCost;
        data.AddCoins(missingGold);
        data.coins -= cost;
        gameObject.SetActive(false);
        onBought();
    }
}
