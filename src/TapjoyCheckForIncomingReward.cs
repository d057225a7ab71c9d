/*
 * Asks TapjoyManager to check for an incoming reward when the object is enabled, when it is
 * disabled, or when the parent Button is clicked, and each trigger has its own flag.
 */
using UnityEngine;

public class TapjoyCheckForIncomingReward : MonoBehaviour {

    public bool doOnDisable;                //on dead, as when returning to Main Menu State
    public bool doOnClick;                  //attach to "button"
    public bool doOnEnable = true;

    /// <summary>
    /// doOnClick is read only here, so changing it after Awake does not add or remove the listener.
    /// </summary>
    void Awake () {
        if (doOnClick)
        {
            UnityEngine.UI.Button btn = GetComponentInParent<UnityEngine.UI.Button>();

            if (null != btn)
            {
                btn.onClick.AddListener(() =>
                {
                    DoCheck();
                });
            }
        }
	}
	
    void OnDisable()
    {
        if (doOnDisable)
        {
            DoCheck();
        }
    }

    void OnEnable()
    {
        if (doOnEnable)
        {
            DoCheck();
        }
    }

    void DoCheck()
    {
        // Skips the check when no TapjoyManager instance exists.
        if (null != TapjoyManager.Instance)
        {
            TapjoyManager.Instance.CheckForIncomingReward();
        }
    }
}
