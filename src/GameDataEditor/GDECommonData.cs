/*
 * Holds the single game-wide settings row. GameData loads the "CommonData" schema and keeps only
 * the entry keyed "commondata", so that key must exist in gde_data. Values come from the
 * dictionary first, then from saved data under "commondata_<field>", with the dictionary values as
 * defaults. A null dictionary leaves every field at its current value, 0 on a fresh instance,
 * before that saved-data lookup.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    /// <summary>
    /// Game-wide values: costs, grenade damage, medkit heal and crit multiplier.
    /// </summary>
    public class GDECommonData : IGDEData
    {
        private static string ArmorCostKey = "ArmorCost";
        private static string GrenadeCostKey = "GrenadeCost";
        private static string GrenadeDamageKey = "GrenadeDamage";
        private static string MedkitAmountKey = "MedkitAmount";
        private static string critdamageKey = "critdamage";
        private float _ArmorCost;
        private int _GrenadeCost;
        private float _GrenadeDamage;
        private int _MedkitAmount;
        private float _critdamage;
		public GDECommonData()
		{
            _key = string.Empty;
		}
        public float ArmorCost
        {
            get { return _ArmorCost; }
        }
        public int GrenadeCost
        {
            get { return _GrenadeCost; }
        }
        public float GrenadeDamage
        {
            get { return _GrenadeDamage; }
        }
        public int MedkitAmount
        {
            get { return _MedkitAmount; }
        }
        public float critdamage
        {
            get { return _critdamage; }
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
				// ArmorCost, GrenadeDamage and critdamage are floats, while GrenadeCost and
				// MedkitAmount are ints. Each field is read with the matching typed getter.
				dict.TryGetFloat (ArmorCostKey, out _ArmorCost);
				dict.TryGetInt (GrenadeCostKey, out _GrenadeCost);
				dict.TryGetFloat (GrenadeDamageKey, out _GrenadeDamage);
				dict.TryGetInt (MedkitAmountKey, out _MedkitAmount);
				dict.TryGetFloat (critdamageKey, out _critdamage);
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// Example: the grenade cost is looked up under the key "commondata_GrenadeCost".
			_ArmorCost = GDEDataManager.GetFloat(_key+"_"+ArmorCostKey, _ArmorCost);
			_GrenadeCost = GDEDataManager.GetInt(_key+"_"+GrenadeCostKey, _GrenadeCost);
			_GrenadeDamage = GDEDataManager.GetFloat(_key+"_"+GrenadeDamageKey, _GrenadeDamage);
			_MedkitAmount = GDEDataManager.GetInt(_key+"_"+MedkitAmountKey, _MedkitAmount);
			_critdamage = GDEDataManager.GetFloat(_key+"_"+critdamageKey, _critdamage);
        }
    }
}
