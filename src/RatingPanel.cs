using System;
using UnityEngine;
using Selnetix.UnityEngine;

/// <summary>
/// Asks for a store rating once, after level 5 is completed. The round's next step runs when the
/// prompt is closed, or at once when it was already shown.
/// </summary>
public class RatingPanel : SingletonMonoBehavior<RatingPanel>
{
    const string SHOWN_KEY = "ratingpanel_shown";

    public GameObject window;

    Action onClosed;

    public void Level5CompleteShowIfNeeded(Action onDone)
    {
        if (PlayerPrefs.GetInt(SHOWN_KEY, 0) == 1)
        {
            onDone();
            return;
        }

        PlayerPrefs.SetInt(SHOWN_KEY, 1);
        onClosed = onDone;
        window.SetActive(true);
    }

    /// <summary>
    /// The prompt's buttons (rate or later) close it and go on.
    /// </summary>
    public void Close()
    {
        window.SetActive(false);
        Action next = onClosed;
        onClosed = null;
        next();
    }
}
