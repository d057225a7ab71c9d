/*
 * Holds one active skill row, loaded in two steps. The dictionary values come first; then
 * LoadFromSavedData looks each field up again under its saved-data key, with the loaded value as
 * the default. GameData builds one instance for each "ActiveSkill" key and finds it by key, either
 * directly or through Enums.ActiveSkill names.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    /// <summary>
    /// One active skill (ultimate). Amount is the skill's effect while it runs for Duration seconds.
    /// </summary>
    public class GDEActiveSkillData : IGDEData
    {
        private static string nameKey = "name";
        private static string UnlockCostKey = "UnlockCost";
        private static string UnlockRankKey = "UnlockRank";
        private static string ChargeMaxValueKey = "ChargeMaxValue";
        private static string DurationKey = "Duration";
        private static string AmountKey = "Amount";
        private string _name;
        private int _UnlockCost;
        private int _UnlockRank;
        private float _ChargeMaxValue;
        private float _Duration;
        private float _Amount;
		public GDEActiveSkillData()
		{
            _key = string.Empty;
		}
        public string name
        {
            get { return _name; }
        }
        public int UnlockCost
        {
            get { return _UnlockCost; }
        }
        public int UnlockRank
        {
            get { return _UnlockRank; }
        }
        public float ChargeMaxValue
        {
            get { return _ChargeMaxValue; }
        }
        public float Duration
        {
            get { return _Duration; }
        }
        public float Amount
        {
            get { return _Amount; }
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
				dict.TryGetString (nameKey, out _name);
				// UnlockCost and UnlockRank are read as ints, and ChargeMaxValue, Duration and
				// Amount as floats. A field's reader must match its type in both steps.
				dict.TryGetInt (UnlockCostKey, out _UnlockCost);
				dict.TryGetInt (UnlockRankKey, out _UnlockRank);
				dict.TryGetFloat (ChargeMaxValueKey, out _ChargeMaxValue);
				dict.TryGetFloat (DurationKey, out _Duration);
				dict.TryGetFloat (AmountKey, out _Amount);
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// For data key "activeskill1" the lookups use keys such as "activeskill1_name" and
			// "activeskill1_UnlockCost".
			_name = GDEDataManager.GetString(_key+"_"+nameKey, _name);
			_UnlockCost = GDEDataManager.GetInt(_key+"_"+UnlockCostKey, _UnlockCost);
			_UnlockRank = GDEDataManager.GetInt(_key+"_"+UnlockRankKey, _UnlockRank);
			_ChargeMaxValue = GDEDataManager.GetFloat(_key+"_"+ChargeMaxValueKey, _ChargeMaxValue);
			_Duration = GDEDataManager.GetFloat(_key+"_"+DurationKey, _Duration);
			_Amount = GDEDataManager.GetFloat(_key+"_"+AmountKey, _Amount);
        }
    }
}
