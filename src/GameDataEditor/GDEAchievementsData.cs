/*
 * Holds one achievement row. LoadFromDict first copies the four fields from the gde_data
 * dictionary, then always calls LoadFromSavedData. That method reads each field again under a
 * saved-data key, passing the value already held as the default. A null dictionary skips the copy,
 * so the saved-data lookup starts from the field defaults: false and null on a fresh instance.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    /// <summary>
    /// One achievement. requirement and diareward are comma lists with one entry per tier.
    /// </summary>
    public class GDEAchievementsData : IGDEData
    {
        private static string enabledKey = "enabled";
        private static string descKey = "desc";
        private static string requirementKey = "requirement";
        private static string diarewardKey = "diareward";
        private bool _enabled;
        private string _desc;
        private string _requirement;
        private string _diareward;
		public GDEAchievementsData()
		{
            _key = string.Empty;
		}
        public bool enabled
        {
            get { return _enabled; }
        }
        public string desc
        {
            get { return _desc; }
        }
        public string requirement
        {
            get { return _requirement; }
        }
        public string diareward
        {
            get { return _diareward; }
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
				dict.TryGetBool (enabledKey, out _enabled);
				dict.TryGetString (descKey, out _desc);
				dict.TryGetString (requirementKey, out _requirement);
				dict.TryGetString (diarewardKey, out _diareward);
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// The saved-data key joins the data key, "_" and the field key. For data key "a1" it
			// is "a1_enabled".
			_enabled = GDEDataManager.GetBool(_key+"_"+enabledKey, _enabled);
			_desc = GDEDataManager.GetString(_key+"_"+descKey, _desc);
			_requirement = GDEDataManager.GetString(_key+"_"+requirementKey, _requirement);
			_diareward = GDEDataManager.GetString(_key+"_"+diarewardKey, _diareward);
        }
    }
}
