/*
 * Carousel panel for choosing an active skill. OnEnable lists every skill and starts on the
 * equipped one, and the Left and Right buttons cycle with wraparound. Update redraws the panel
 * every frame from the current index and PlayerPrefs. PurchaseButton spends diamonds to add one to
 * a "<key>_available" counter, and EquipButton stores the key under "activeskill". Update also
 * copies the selected skill's cost into unlockcost, which PurchaseButton then charges.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using Selnetix.UnityEngine;
using DarkTonic.MasterAudio;

public class ActiveSkillSelectPanel : MonoBehaviour
{
    [SerializeField]
    GameObject equippedtxt;
    [SerializeField]
    GameObject equipbtn;
    [SerializeField]
    GameObject purchasebtn;

    [SerializeField]
    GameObject lockedtext;
    [SerializeField]
    Text currentSelectText;
    [SerializeField]
    Image currentSelectImg;
    [SerializeField]
    Text unlockAtRank;
    [SerializeField]
    Text purchaseCostText;
    [SerializeField]
    Image equippedSkillImage;
    [SerializeField]
    GameObject getMoreGemSubPanel;
    
    /// <summary>
    /// Refreshed from the selected skill on each Update; PurchaseButton charges whatever value was
    /// last copied here.
    /// </summary>
    int unlockcost;
    int unlockrank;

    List<GDEActiveSkillData> options;
    int curridx;
    
    void Awake()
    {
        options = new List<GDEActiveSkillData>();
    }

    void OnEnable()
    {
        options.Clear();
        string equippedKey = string.Empty;
        int cidx = 0;
        // Stays on the first skill when nothing is equipped or the stored key matches no skill.
        curridx = 0;

        equippedKey = PlayerPrefs.GetString("activeskill", string.Empty);
        cidx = 0;
        foreach (KeyValuePair<string, GDEActiveSkillData> kvp in GameData.Instance.activeskilldata)
        {
            options.Add(kvp.Value);
            if (kvp.Value.Key == equippedKey)
            {
                curridx = cidx;
            }
            cidx++;
        }

        // Called directly so the panel is correct before its first frame; Update indexes options,
        // so at least one skill must exist.
        Update();
    }

    public void EquipButton()
    {
        // The equip button is shown only for owned skills, so ownership isn't rechecked here.
        string skillKey = options[curridx].Key;
        PlayerPrefs.SetString("activeskill", skillKey);
        MasterAudio.PlaySoundAndForget("sfx_weapon_cock", 1.0f, null, 0f, null, null);
    }

    public void PurchaseButton()
    {
        if (PlayingData.Instance.diamonds >= unlockcost)
        {
            PlayingData.Instance.diamonds -= unlockcost;

            int amount = PlayerPrefs.GetInt(options[curridx].Key + "_available", 0);
            // Each purchase adds one; Update treats any count above zero as owned.
            PlayerPrefs.SetInt(options[curridx].Key + "_available", amount + 1);

            MasterAudio.PlaySoundAndForget("sfx_weapon_cock", 1.0f, null, 0f, null, null);
        }
        else
        {
            getMoreGemSubPanel.SetActive(true);
        }
    }

    public void LeftButton()
    {
        curridx--;
        // Adding Count before the modulo keeps the index non-negative: with 4 options, 0 becomes
        // -1, then (-1+4)%4 = 3.
        curridx = (curridx + options.Count) % options.Count;
    }

    public void RightButton()
    {
        curridx++;
        // With 4 options, 3 becomes 4, then 4%4 wraps to 0.
        curridx = (curridx + options.Count) % options.Count;
    }

    void Update()
    {
        string equippedKey = string.Empty;

        GDEActiveSkillData cur = options[curridx];
        equippedKey = PlayerPrefs.GetString("activeskill", string.Empty);

        Util.SetText(currentSelectText, cur.name);
        currentSelectImg.sprite = SpriteResource.Instance.GetSprite(cur.Key);
        unlockcost = cur.UnlockCost;
        unlockrank = cur.UnlockRank;

        int amount = PlayerPrefs.GetInt(options[curridx].Key + "_available", 0);

        Util.SetText(unlockAtRank, "UNLOCKED AT LEVEL " + unlockrank);
        Util.SetText(purchaseCostText, unlockcost.ToString());

        // Display priority: equipped first, then owned (count above zero), otherwise purchase with
        // the locked text.
        if (equippedKey == cur.Key)
        {
            Util.SetActiveEx(equippedtxt, true);
            Util.SetActiveEx(equipbtn, false);
            Util.SetActiveEx(lockedtext, false);
            Util.SetActiveEx(purchasebtn, false);
        }
        else if (amount > 0)
        {
            Util.SetActiveEx(equippedtxt, false);
            Util.SetActiveEx(equipbtn, true);
            Util.SetActiveEx(lockedtext, false);
            Util.SetActiveEx(purchasebtn, false);
        }
        else
        {
            Util.SetActiveEx(equippedtxt, false);
            Util.SetActiveEx(equipbtn, false);
            Util.SetActiveEx(purchasebtn, true);
            Util.SetActiveEx(lockedtext, true);
        }

        string skillname = PlayerPrefs.GetString("activeskill", string.Empty);

        // The equipped-skill image follows the stored choice, not the selection, and keeps its old
        // sprite when nothing is equipped.
        if (skillname != string.Empty)
        {
            equippedSkillImage.sprite = SpriteResource.Instance.GetSprite(skillname);
        }
    }
}
