/*
 * Chooses which menu panel is visible when the scene starts. Until the beta message has been
 * accepted, a PlayerPrefs key, only that message panel shows. Otherwise MainMenu.jumpMenu picks
 * the main menu, the level select (after advancing the level when possible) or the equipment
 * select. jumpMenu is then reset to None so later starts use the default.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Selnetix.UnityEngine;
using GameDataEditor;

public class MainMenuNew : MonoBehaviour
{
    public GameObject mainMenuPanel;
    public GameObject levelSelectPanel;
    public GameObject equipmentSelectPanel;
    public GameObject betaMsgPanel;

    private void Start()
    {
        if (PlayerPrefs.HasKey("accepted_beta_message") == false)
        {
            betaMsgPanel.SetActive(true);
            this.mainMenuPanel.SetActive(false);
            this.levelSelectPanel.SetActive(false);
            this.equipmentSelectPanel.SetActive(false);
            return;
        }

        switch (MainMenu.jumpMenu)
        {
            case MainMenu.JumpMenu.None:
                this.mainMenuPanel.SetActive(true);
                this.levelSelectPanel.SetActive(false);
                break;
            case MainMenu.JumpMenu.NextMission:
                {
                    int cLvl = PlayingData.Instance.SelectedLevelNumber;
                    int nextLvl = cLvl + 1;
                    int maxLevel = GameData.Instance.GetMaxRounds();
                    // E.g., with 10 rounds, level 8 advances to 9 but level 9 stays, since 10 is
                    // not below 10.
                    if (nextLvl < maxLevel)
                    {
                        PlayingData.Instance.SelectedLevelNumber++;
                    }
                }

                this.mainMenuPanel.SetActive(false);
                this.levelSelectPanel.SetActive(true);
                this.equipmentSelectPanel.SetActive(false);
                break;
            case MainMenu.JumpMenu.RestartMission:
                this.mainMenuPanel.SetActive(false);
                this.levelSelectPanel.SetActive(false);
                this.equipmentSelectPanel.SetActive(true);
                break;
        }

        MainMenu.jumpMenu = MainMenu.JumpMenu.None;
    }

    public void AcceptBetaMessage()
    {
        // Only stores the flag read by Start; it does not switch panels itself.
        PlayerPrefs.SetInt("accepted_beta_message", 1);
    }
}
