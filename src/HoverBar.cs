using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-space bar that floats at offset above its target and shows value out of maxvalue.
/// </summary>
public class HoverBar : MonoBehaviour
{
    public Slider slider;
    public Transform target;
    public Vector3 offset;
    public float value = 1f;
    public float maxvalue = 1f;

    void LateUpdate()
    {
        transform.position = target.position + offset;
        slider.maxValue = maxvalue;
        slider.value = value;
    }
}
