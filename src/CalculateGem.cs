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
        // int.Parse throws on empty or non-numeric input.
        Debug.Log(GemToGoldExchange.CalculateGem(int.Parse(goldInput.text)));
    }
}
