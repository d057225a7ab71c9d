using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using Selnetix.UnityEngine;

/// <summary>
/// The game's data, loaded once from gde_data in Awake and kept across scenes. Player stock
/// (grenades, medkits, armor, unlocked level) lives in PlayerPrefs.
/// </summary>
public class GameData : SingletonMonoBehavior<GameData>
{
    private const string DATA_FILE = "gde_data";

    private Dictionary<string, GDERoundData> rounddata;
    private Dictionary<string, GDEWeaponData> weapondata;
    private Dictionary<string, GDEEnemyData> enemydata;
    private Dictionary<string, GDEPassiveSkillData> passiveskilldata;
    private Dictionary<string, GDEArmorData> armordata;
    private Dictionary<string, GDERankData> rankdata;
    public Dictionary<string, GDEActiveSkillData> activeskilldata;
    public Dictionary<string, GDEAchievementsData> achievementsdata;
    public GDECommonData commondata;

    /// <summary>
    /// Decoded spawn sequences by spawn sequence id.
    /// </summary>
    public Dictionary<string, List<Sequence>> levelSequences;

    public event System.Action<float> OnPlayerArmorChanged;

    void Awake()
    {
        // A second GameData, e.g. from reloading the first scene, removes itself.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        GDEDataManager.Init(DATA_FILE);
        rounddata = LoadAll<GDERoundData>("Round");
        weapondata = LoadAll<GDEWeaponData>("Weapon");
        enemydata = LoadAll<GDEEnemyData>("Enemy");
        activeskilldata = LoadAll<GDEActiveSkillData>("ActiveSkill");
        passiveskilldata = LoadAll<GDEPassiveSkillData>("PassiveSkill");
        achievementsdata = LoadAll<GDEAchievementsData>("Achievements");
        armordata = LoadAll<GDEArmorData>("Armor");
        rankdata = LoadAll<GDERankData>("Rank");
        commondata = LoadAll<GDECommonData>("CommonData")["commondata"];

        // The rows stay in file order, which the decoder needs to group them into sequences.
        var rows = new List<GDESpawnSequenceData>(LoadAll<GDESpawnSequenceData>("SpawnSequence").Values);
        SpawnSequenceDecoder.DecodeLevelSequences(rows, out levelSequences);
    }

    static Dictionary<string, T> LoadAll<T>(string schema) where T : IGDEData, new()
    {
        var all = new Dictionary<string, T>();
        List<string> keys;
        GDEDataManager.GetAllDataKeysBySchema(schema, out keys);
        foreach (string key in keys)
        {
            Dictionary<string, object> dict;
            GDEDataManager.Get(key, out dict);
            T data = new T();
            data.LoadFromDict(key, dict);
            all[key] = data;
        }
        return all;
    }

    public int grenades
    {
        get { return PlayerPrefs.GetInt("grenades", 3); }
        set { PlayerPrefs.SetInt("grenades", value); }
    }

    public int medkits
    {
        get { return PlayerPrefs.GetInt("medkits", 3); }
        set { PlayerPrefs.SetInt("medkits", value); }
    }

    /// <summary>
    /// Starts full. Every change is reported through OnPlayerArmorChanged.
    /// </summary>
    public float armor
    {
        get { return PlayerPrefs.GetFloat("armor", maxarmor); }
        set
        {
            PlayerPrefs.SetFloat("armor", value);
            if (OnPlayerArmorChanged != null)
            {
                OnPlayerArmorChanged(value);
            }
        }
    }

    public float maxarmor
    {
        get { return Util.CalculateMaxArmor(); }
    }

    /// <summary>
    /// Highest arcade level the player may play; level 1 at the start.
    /// </summary>
    public int unlockedlevel
    {
        get { return PlayerPrefs.GetInt("unlockedlevel", 1); }
        set { PlayerPrefs.SetInt("unlockedlevel", value); }
    }

    /// <summary>
    /// Null when no round has that key.
    /// </summary>
    public GDERoundData GetRoundData(string key)
    {
        return rounddata.GetValueOrDefault(key);
    }

    public GDERoundData GetRoundData(Enums.Round round)
    {
        return GetRoundData(round.ToString());
    }

    /// <summary>
    /// The round's map scene name, or null when no round has that key.
    /// </summary>
    public string GetMapName(string roundKey)
    {
        GDERoundData round = GetRoundData(roundKey);
        return round == null ? null : round.ResourceName;
    }

    public int GetMaxRounds()
    {
        return rounddata.Count;
    }

    public GDEWeaponData GetWeaponData(string key)
    {
        return weapondata.GetValueOrDefault(key);
    }

    public GDEWeaponData GetWeaponData(Enums.Weapon weapon)
    {
        return GetWeaponData(weapon.ToString());
    }

    /// <summary>
    /// By enemy type, e.g. "walker". Null for an unknown type.
    /// </summary>
    public GDEEnemyData GetEnemyData(string key)
    {
        return enemydata.GetValueOrDefault(key);
    }

    /// <summary>
    /// By the enemy's id field. Null when no enemy has it.
    /// </summary>
    public GDEEnemyData GetEnemyData(int id)
    {
        foreach (GDEEnemyData data in enemydata.Values)
        {
            if (data.id == id)
                return data;
        }
        return null;
    }

    public GDEActiveSkillData GetActiveSkillData(string key)
    {
        return activeskilldata.GetValueOrDefault(key);
    }

    public GDEActiveSkillData GetActiveSkillData(Enums.ActiveSkill skill)
    {
        return GetActiveSkillData(skill.ToString());
    }

    public GDEPassiveSkillData GetPassiveSkillData(string key)
    {
        return passiveskilldata.GetValueOrDefault(key);
    }

    /// <summary>
    /// The armor level entry, 0 being the start. Null past the top level.
    /// </summary>
    public GDEArmorData GetArmorData(int level)
    {
        foreach (GDEArmorData data in armordata.Values)
        {
            if (data.level == level)
                return data;
        }
        return null;
    }

    public int GetMaxArmorLevel()
    {
        int max = 0;
        foreach (GDEArmorData data in armordata.Values)
        {
            if (data.level > max)
                max = data.level;
        }
        return max;
    }

    /// <summary>
    /// The rank entry, 1 being the start. Null past the top rank.
    /// </summary>
    public GDERankData GetRankData(int rankNumber)
    {
        foreach (GDERankData data in rankdata.Values)
        {
            if (data.RankNumber == rankNumber)
                return data;
        }
        return null;
    }
}
