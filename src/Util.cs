using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the UI and the enemies.
/// </summary>
public static class Util
{
    /// <summary>
    /// Calls SetActive only when the state changes.
    /// </summary>
    public static void SetActiveEx(this GameObject go, bool active)
    {
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Writes the text only when it differs.
    /// </summary>
    public static void SetText(Text text, string value)
    {
        if (text.text != value)
        {
            text.text = value;
        }
    }

    /// <summary>
    /// Turns self about Y toward target, at most degreesPerSecond this frame.
    /// </summary>
    public static void LookAt(Transform self, Transform target, float degreesPerSecond)
    {
        Vector3 dir = target.position - self.position;
        dir.y = 0;
        if (Vector3.SqrMagnitude(dir) > 0)
        {
            self.rotation = Quaternion.RotateTowards(self.rotation, Quaternion.LookRotation(dir), degreesPerSecond * Time.deltaTime);
        }
    }

    /// <summary>
    /// A reward option is written "type:amount", e.g. "grenade:2". The amount is also added to
    /// optionamounts[index]. The type names the reward's sprite.
    /// </summary>
    public static void ParseOptionAmount(string option, int index, ref List<List<int>> optionamounts, out int qty, out string type)
    {
        string[] parts = option.Split(':');
        type = parts[0].Trim();
        qty = int.Parse(parts[1].Trim());
        optionamounts[index].Add(qty);
    }

    /// <summary>
    /// Max armor of the armor level saved under "armorlevel".
    /// </summary>
    public static float CalculateMaxArmor()
    {
        return GameData.Instance.GetArmorData(PlayerPrefs.GetInt("armorlevel", 0)).MaxArmor;
    }
}
