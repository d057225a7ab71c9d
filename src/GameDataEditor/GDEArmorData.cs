/*
 * Holds one armor level row. The dictionary fields load first, then saved-data values under keys
 * such as "<key>_MaxArmor", using the loaded values as defaults. GameData finds rows by this level
 * field, not by data key: GetArmorData returns the first row whose level matches, and
 * GetMaxArmorLevel takes the highest level, never below 0.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    /// <summary>
    /// One armor level: its max armor and the cost to upgrade from it to the next level.
    /// </summary>
    public class GDEArmorData : IGDEData
    {
        private static string levelKey = "level";
        private static string MaxArmorKey = "MaxArmor";
        private static string UpgradeCostKey = "UpgradeCost";
        private int _level;
        private float _MaxArmor;
        private int _UpgradeCost;
		public GDEArmorData()
		{
            _key = string.Empty;
		}
        public int level
        {
            get { return _level; }
        }
        public float MaxArmor
        {
            get { return _MaxArmor; }
        }
        public int UpgradeCost
        {
            get { return _UpgradeCost; }
        }
		public override void LoadFromDict(string dataKey, Dictionary< string, object > dict)
		{
            _key = dataKey;
			if(dict == null) 
			{ 
				LoadFromSavedData (dataKey); 
			} 
			else 
			{
				// With two rows on the same level, GameData.GetArmorData returns whichever one its
				// enumeration reaches first.
				dict.TryGetInt (levelKey, out _level);
				dict.TryGetFloat (MaxArmorKey, out _MaxArmor);
				dict.TryGetInt (UpgradeCostKey, out _UpgradeCost);
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			_level = GDEDataManager.GetInt(_key+"_"+levelKey, _level);
			_MaxArmor = GDEDataManager.GetFloat(_key+"_"+MaxArmorKey, _MaxArmor);
			_UpgradeCost = GDEDataManager.GetInt(_key+"_"+UpgradeCostKey, _UpgradeCost);
        }
    }
}
