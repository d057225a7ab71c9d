/*
 * Turns a UI button into a game-mode picker: each click plays the "Tap" sound and stores the
 * serialized mode in the static GameController.targetGameMode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class SelectGameModeButton : MonoBehaviour 
{
    [SerializeField]
    GameController.GameMode gameMode;

    Button button;

    void Awake ()
    {
        button = GetComponent<Button>();
        if(button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    /// <summary>
    /// Removes the listener that Awake added, using the same null check so objects without a Button
    /// are skipped.
    /// </summary>
    void OnDestroy ()
    {
        if(button != null)
        {
            button.onClick.RemoveListener(OnClick);
        }
    }

    void OnClick()
    {
        MasterAudio.PlaySoundAndForget("Tap");
        GameController.targetGameMode = gameMode;
    }
}
