using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner telling the player a quest is done and what it gives; it hides itself after showTime
/// real seconds.
/// </summary>
public class QuestComplete : MonoBehaviour
{
    public Text diamondsText;
    public Text coinsText;
    public float showTime = 3f;

    float timer;

    public void CompleteQuest(int diamonds, int coins)
    {
        diamondsText.text = diamonds.ToString();
        coinsText.text = coins.ToString();
        timer = showTime;
    }

    void Update()
    {
        timer -= Time.unscaledDeltaTime;
        if (timer <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
