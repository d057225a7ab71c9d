/*
 * Holds a rank record of two integers, a rank number and the experience for ranking up. It loads
 * in two layers: the definition dictionary first, then GDEDataManager entries keyed as "<record
 * key>_<field name>", which overwrite the fields.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    public class GDERankData : IGDEData
    {
        private static string RankNumberKey = "RankNumber";
        private static string ExpForRankUpKey = "ExpForRankUp";
        private int _RankNumber;
        private int _ExpForRankUp;
		public GDERankData()
		{
            _key = string.Empty;
		}
		public GDERankData(string key)
		{
            _key = key;
		}
        public int RankNumber
        {
            get 
			{ 
				return _RankNumber; 
			} 
			private set 
			{ 
				if(_RankNumber != value)  
				{ 
					_RankNumber = value; 
				} 
			}
        }
        public int ExpForRankUp
        {
            get 
			{ 
				return _ExpForRankUp; 
			} 
			private set 
			{ 
				if(_ExpForRankUp != value)  
				{ 
					_ExpForRankUp = value; 
				} 
			}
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
				dict.TryGetInt (RankNumberKey, out _RankNumber);
				dict.TryGetInt (ExpForRankUpKey, out _ExpForRankUp);
				LoadFromSavedData (dataKey);
			}
        }
        /// <summary>
        /// Example: record key "Rank3" reads "Rank3_RankNumber" and "Rank3_ExpForRankUp", passing
        /// each field's current value as the second argument.
        /// </summary>
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			_RankNumber = GDEDataManager.GetInt(_key+"_"+RankNumberKey, _RankNumber);
			_ExpForRankUp = GDEDataManager.GetInt(_key+"_"+ExpForRankUpKey, _ExpForRankUp);
        }
		/// <summary>
		/// Re-reads only RankNumber from the dictionary after its default is restored; no
		/// saved-data pass follows.
		/// </summary>
		public void Reset_RankNumber()
		{
			GDEDataManager.ResetToDefault(_key, RankNumberKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (RankNumberKey, out _RankNumber);
		}
		public void Reset_ExpForRankUp()
		{
			GDEDataManager.ResetToDefault(_key, ExpForRankUpKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (ExpForRankUpKey, out _ExpForRankUp);
		}
		/// <summary>
		/// Both fields are reset before the single reload, so LoadFromDict sees the restored state
		/// for each.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault(_key, RankNumberKey);
			GDEDataManager.ResetToDefault(_key, ExpForRankUpKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			LoadFromDict(_key, dict);
		}
    }
}
