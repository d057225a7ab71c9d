/*
 * Shows a text message in a panel from anywhere through the static Show. Each call replaces the
 * text, activates the panel and restarts both tweens from the beginning; with no instance in the
 * scene, Show does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoDisplay : MonoBehaviour
{
    [SerializeField]
    private DOTweenAnimation bounceIn;

    [SerializeField]
    private DOTweenAnimation fade;

    [SerializeField]
    private GameObject panel;

    [SerializeField]
    private Text textInfo;

    private static InfoDisplay instance_;

    private static InfoDisplay Instance
    {
        get
        {
            if (instance_ == null)
            {
                // FindObjectOfType returns null when no active instance exists, so the search
                // repeats on later calls until one is found.
                instance_ = GameObject.FindObjectOfType<InfoDisplay>();
            }
            return instance_;
        }
    }

    public static void Show(string text)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.textInfo.text = text;
        Instance.panel.SetActive(true);
        Instance.bounceIn.DORestart(false);
        Instance.fade.DORestart(false);
    }
}
