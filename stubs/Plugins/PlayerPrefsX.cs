// Stand-in for the PlayerPrefsX helper script: string arrays kept in PlayerPrefs (as JSON).
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetStringArray(string key, string[] stringArray)
    {
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(stringArray));
        return true;
    }

    /// <summary>The saved array, or an empty one when the key is missing.</summary>
    public static string[] GetStringArray(string key)
        => PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString(key)) : new string[0];
}
