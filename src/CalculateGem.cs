/*
 * A debug tool that parses gold from an input field and logs the gem amount
 * GemToGoldExchange.CalculateGem returns for it.
 */
using UnityEngine;
using UnityEngine.UI;
using Selnetix.Business;

public class CalculateGem : MonoBehaviour
{
    public InputField goldInput;

    private void Awake()
    {
        Debug.Log(int.MaxValue);
    }

    public void OnClick()
    {
        // Empty, non-numeric or out-of-range input computes nothing.
        int gold;
        if (int.TryParse(goldInput.text, out gold))
            Debug.Log(GemToGoldExchange.CalculateGem(gold));
    }
}
