/*
 * Hides banner ads through AdManager when this component's object awakens.
 */
using UnityEngine;

public class HideAdBanner : MonoBehaviour
{
    private void Awake()
    {
        AdManager.Instance.HideBannerAds();
    }
}
