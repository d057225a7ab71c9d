/*
 * A data record with no fields of its own: every load path ends in LoadFromSavedData, which only
 * stores the record key, so loading and ResetAll change nothing but _key.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    public class GDESpawnSequenceDataData : IGDEData
    {
		public GDESpawnSequenceDataData()
		{
            _key = string.Empty;
		}
		public GDESpawnSequenceDataData(string key)
		{
            _key = key;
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
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
        }
		public void ResetAll()
		{
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			LoadFromDict(_key, dict);
		}
    }
}
