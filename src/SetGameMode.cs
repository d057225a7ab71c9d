/*
 * Stores modeToSet in the static GameController.targetGameMode when the object is enabled, when
 * its Button is clicked, or when Trigger is called directly, depending on the two flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGameMode : MonoBehaviour 
{
    public bool triggerOnEnable = false;
    public bool triggerOnButtonClick = false;

    public GameController.GameMode modeToSet;

    void Awake()
    {
        // This flag is read only in Awake, so turning it on later adds no click listener.
        // triggerOnEnable, by contrast, is checked on every enable.
        if(triggerOnButtonClick)
        {
            Button b = GetComponent<Button>();
            if(b != null)
            {
                b.onClick.AddListener(() => 
                {
                    Trigger();
                });
            }
        }
    }

    void OnEnable()
    {
        if(triggerOnEnable)
        {
            Trigger();
        }
    }

    public void Trigger()
    {
        GameController.targetGameMode = modeToSet;
    }
}
