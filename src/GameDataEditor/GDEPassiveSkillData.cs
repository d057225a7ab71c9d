/*
 * Holds one passive-skill record of an integer id, two integer purchase costs, a float amount and
 * a name, all read-only from outside. LoadFromDict fills the backing fields from a definition
 * dictionary. It then calls LoadFromSavedData, which replaces each field with what GDEDataManager
 * returns for the record key, an underscore and the field name. The Reset methods call
 * GDEDataManager.ResetToDefault and then re-read the record's dictionary.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    public class GDEPassiveSkillData : IGDEData
    {
        /// <summary>
        /// Each name is both the dictionary key and the suffix of the saved-data key, so renaming
        /// one changes both lookups.
        /// </summary>
        private static string idKey = "id";
        private static string PurchaseCost1Key = "PurchaseCost1";
        private static string PurchaseCost10Key = "PurchaseCost10";
        private static string AmountKey = "Amount";
        private static string nameKey = "name";
        private int _id;
        private int _PurchaseCost1;
        private int _PurchaseCost10;
        private float _Amount;
        private string _name;
		/// <summary>
		/// With an empty key, saved-data keys come out as just the suffix, for example "_id", until
		/// a load method sets _key.
		/// </summary>
		public GDEPassiveSkillData()
		{
            _key = string.Empty;
		}
		public GDEPassiveSkillData(string key)
		{
            _key = key;
		}
        /// <summary>
        /// The private setter skips unchanged values; the load and reset methods bypass it by
        /// writing _id directly.
        /// </summary>
        public int id
        {
            get 
			{ 
				return _id; 
			} 
			private set 
			{ 
				if(_id != value)  
				{ 
					_id = value; 
				} 
			}
        }
        public int PurchaseCost1
        {
            get 
			{ 
				return _PurchaseCost1; 
			} 
			private set 
			{ 
				if(_PurchaseCost1 != value)  
				{ 
					_PurchaseCost1 = value; 
				} 
			}
        }
        public int PurchaseCost10
        {
            get 
			{ 
				return _PurchaseCost10; 
			} 
			private set 
			{ 
				if(_PurchaseCost10 != value)  
				{ 
					_PurchaseCost10 = value; 
				} 
			}
        }
        public float Amount
        {
            get 
			{ 
				return _Amount; 
			} 
			private set 
			{ 
				if(_Amount != value)  
				{ 
					_Amount = value; 
				} 
			}
        }
        public string name
        {
            get 
			{ 
				return _name; 
			} 
			private set 
			{ 
				if(_name != value)  
				{ 
					_name = value; 
				} 
			}
        }
		public override void LoadFromDict(string dataKey, Dictionary< string, object > dict)
		{
            _key = dataKey;
			// With no dictionary, only the saved-data pass runs, and the fields' current values
			// are passed as its fallbacks.
			if(dict == null) 
			{ 
				LoadFromSavedData (dataKey); 
			} 
			else 
			{
				dict.TryGetInt (idKey, out _id);
				dict.TryGetInt (PurchaseCost1Key, out _PurchaseCost1);
				dict.TryGetInt (PurchaseCost10Key, out _PurchaseCost10);
				dict.TryGetFloat (AmountKey, out _Amount);
				dict.TryGetString (nameKey, out _name);
				// Runs after the dictionary reads, so whatever GDEDataManager returns replaces the
				// definition values, which it receives as fallbacks.
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// For record key "Skill1" this looks up "Skill1_id".
			_id = GDEDataManager.GetInt(_key+"_"+idKey, _id);
			_PurchaseCost1 = GDEDataManager.GetInt(_key+"_"+PurchaseCost1Key, _PurchaseCost1);
			_PurchaseCost10 = GDEDataManager.GetInt(_key+"_"+PurchaseCost10Key, _PurchaseCost10);
			_Amount = GDEDataManager.GetFloat(_key+"_"+AmountKey, _Amount);
			_name = GDEDataManager.GetString(_key+"_"+nameKey, _name);
        }
		/// <summary>
		/// Restores the default for one field, then re-reads only that field from the record's
		/// dictionary; unlike LoadFromDict, no saved-data pass follows.
		/// </summary>
		public void Reset_id()
		{
			GDEDataManager.ResetToDefault(_key, idKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (idKey, out _id);
		}
		public void Reset_PurchaseCost1()
		{
			GDEDataManager.ResetToDefault(_key, PurchaseCost1Key);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (PurchaseCost1Key, out _PurchaseCost1);
		}
		public void Reset_PurchaseCost10()
		{
			GDEDataManager.ResetToDefault(_key, PurchaseCost10Key);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (PurchaseCost10Key, out _PurchaseCost10);
		}
		public void Reset_Amount()
		{
			GDEDataManager.ResetToDefault(_key, AmountKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetFloat (AmountKey, out _Amount);
		}
		public void Reset_name()
		{
			GDEDataManager.ResetToDefault(_key, nameKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (nameKey, out _name);
		}
		/// <summary>
		/// Resets all five fields, then reloads through LoadFromDict, so the dictionary values and
		/// the saved-data pass are both applied again.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault(_key, idKey);
			GDEDataManager.ResetToDefault(_key, nameKey);
			GDEDataManager.ResetToDefault(_key, AmountKey);
			GDEDataManager.ResetToDefault(_key, PurchaseCost1Key);
			GDEDataManager.ResetToDefault(_key, PurchaseCost10Key);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			LoadFromDict(_key, dict);
		}
    }
}
