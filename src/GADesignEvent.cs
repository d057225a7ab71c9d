/*
 * Sends a design event named eventName whenever the object is enabled, when the sibling Button is
 * clicked, or both, depending on the two flags.
 */
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.UI;

public class GADesignEvent : MonoBehaviour
{
    public bool sendOnEnable;
    public bool sendOnButtonClick;
    public string eventName;

    private void Awake()
    {
        if(sendOnButtonClick)
        {
            // Only a Button on this same object is wired; without one, sendOnButtonClick has no
            // effect.
            Button btn = GetComponent<Button>();
            if(btn != null)
            {
                btn.onClick.AddListener(() =>
                    {
                        Send();
                    }
                );
            }
        }
    }
    
    private void OnEnable()
    {
        if(sendOnEnable)
        {
            Send();
        }
    }

    public void Send()
    {
        GA_Design.NewEvent(eventName);
    }
}
