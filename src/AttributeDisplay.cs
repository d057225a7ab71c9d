using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a level between a minimum and a maximum as a bar, with the level as text ("2 / 5") or
/// as a percentage.
/// </summary>
public class AttributeDisplay : MonoBehaviour
{
    [SerializeField] Slider bar;
    [SerializeField] Text valueText;

    public void UpdateUI(int value, int minValue, int maxValue, bool showText, bool asPercent)
    {
        float fraction = maxValue > minValue ? (float)(value - minValue) / (maxValue - minValue) : 1f;
        bar.maxValue = 1;
        bar.value = fraction;

        valueText.gameObject.SetActiveEx(showText);
        Util.SetText(valueText, asPercent ? (fraction * 100f).ToString("f0") + "%" : value + " / " + maxValue);
    }
}
