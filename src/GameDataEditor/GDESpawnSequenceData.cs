/*
 * Holds one spawn-sequence record of eleven string fields: a sequence id, an action, six values
 * whose names start with s_, one with w_ and two with mp_. Every field, including s_amount and
 * s_interval_second, is read and stored as text, so any conversion happens in code that reads the
 * properties. LoadFromDict copies values from a definition dictionary and then calls
 * LoadFromSavedData, which replaces them with GDEDataManager results for "<record key>_<field
 * name>". The Reset methods restore defaults and re-read the dictionary.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    public class GDESpawnSequenceData : IGDEData
    {
        /// <summary>
        /// Each string is both the dictionary key and the suffix after the underscore in saved
        /// keys, so a rename must match the stored data under both.
        /// </summary>
        private static string spawnsequenceidKey = "spawnsequenceid";
        private static string actionKey = "action";
        private static string s_amountKey = "s_amount";
        private static string s_movementKey = "s_movement";
        private static string s_zombie_typeKey = "s_zombie_type";
        private static string s_spawn_ptKey = "s_spawn_pt";
        private static string s_interval_secondKey = "s_interval_second";
        private static string s_wait_all_deadKey = "s_wait_all_dead";
        private static string w_secondKey = "w_second";
        private static string mp_ptKey = "mp_pt";
        private static string mp_wait_finishKey = "mp_wait_finish";
        /// <summary>
        /// Every backing field is a string and receives its value through an out argument, which
        /// requires a field rather than a property.
        /// </summary>
        private string _spawnsequenceid;
        private string _action;
        private string _s_amount;
        private string _s_movement;
        private string _s_zombie_type;
        private string _s_spawn_pt;
        private string _s_interval_second;
        private string _s_wait_all_dead;
        private string _w_second;
        private string _mp_pt;
        private string _mp_wait_finish;
		/// <summary>
		/// With an empty key, saved lookups become "_action" and similar until a load supplies the
		/// record key.
		/// </summary>
		public GDESpawnSequenceData()
		{
            _key = string.Empty;
		}
		public GDESpawnSequenceData(string key)
		{
            _key = key;
		}
        /// <summary>
        /// Read-only to callers: the private setter compares before assigning, and the load and
        /// reset methods write _spawnsequenceid directly.
        /// </summary>
        public string spawnsequenceid
        {
            get 
			{ 
				return _spawnsequenceid; 
			} 
			private set 
			{ 
				if(_spawnsequenceid != value)  
				{ 
					_spawnsequenceid = value; 
				} 
			}
        }
        public string action
        {
            get 
			{ 
				return _action; 
			} 
			private set 
			{ 
				if(_action != value)  
				{ 
					_action = value; 
				} 
			}
        }
        /// <summary>
        /// Kept as a string; this class does no numeric parsing, so callers convert it as needed.
        /// </summary>
        public string s_amount
        {
            get 
			{ 
				return _s_amount; 
			} 
			private set 
			{ 
				if(_s_amount != value)  
				{ 
					_s_amount = value; 
				} 
			}
        }
        public string s_movement
        {
            get 
			{ 
				return _s_movement; 
			} 
			private set 
			{ 
				if(_s_movement != value)  
				{ 
					_s_movement = value; 
				} 
			}
        }
        public string s_zombie_type
        {
            get 
			{ 
				return _s_zombie_type; 
			} 
			private set 
			{ 
				if(_s_zombie_type != value)  
				{ 
					_s_zombie_type = value; 
				} 
			}
        }
        public string s_spawn_pt
        {
            get 
			{ 
				return _s_spawn_pt; 
			} 
			private set 
			{ 
				if(_s_spawn_pt != value)  
				{ 
					_s_spawn_pt = value; 
				} 
			}
        }
        /// <summary>
        /// Also text; as with s_amount, this class does no conversion.
        /// </summary>
        public string s_interval_second
        {
            get 
			{ 
				return _s_interval_second; 
			} 
			private set 
			{ 
				if(_s_interval_second != value)  
				{ 
					_s_interval_second = value; 
				} 
			}
        }
        public string s_wait_all_dead
        {
            get 
			{ 
				return _s_wait_all_dead; 
			} 
			private set 
			{ 
				if(_s_wait_all_dead != value)  
				{ 
					_s_wait_all_dead = value; 
				} 
			}
        }
        public string w_second
        {
            get 
			{ 
				return _w_second; 
			} 
			private set 
			{ 
				if(_w_second != value)  
				{ 
					_w_second = value; 
				} 
			}
        }
        public string mp_pt
        {
            get 
			{ 
				return _mp_pt; 
			} 
			private set 
			{ 
				if(_mp_pt != value)  
				{ 
					_mp_pt = value; 
				} 
			}
        }
        /// <summary>
        /// Like the other fields, this is text that this class does not interpret.
        /// </summary>
        public string mp_wait_finish
        {
            get 
			{ 
				return _mp_wait_finish; 
			} 
			private set 
			{ 
				if(_mp_wait_finish != value)  
				{ 
					_mp_wait_finish = value; 
				} 
			}
        }
		/// <summary>
		/// Sets _key first, so the saved pass and any later Reset use this record key.
		/// </summary>
		public override void LoadFromDict(string dataKey, Dictionary< string, object > dict)
		{
            _key = dataKey;
			// Without a dictionary, only the saved-data pass runs, seeded with whatever the fields
			// already hold.
			if(dict == null) 
			{ 
				LoadFromSavedData (dataKey); 
			} 
			else 
			{
				// Each read fills one field through out; because each targets its own key and
				// field, the order of these eleven reads does not change the result.
				dict.TryGetString (spawnsequenceidKey, out _spawnsequenceid);
				dict.TryGetString (actionKey, out _action);
				dict.TryGetString (s_amountKey, out _s_amount);
				dict.TryGetString (s_movementKey, out _s_movement);
				dict.TryGetString (s_zombie_typeKey, out _s_zombie_type);
				dict.TryGetString (s_spawn_ptKey, out _s_spawn_pt);
				dict.TryGetString (s_interval_secondKey, out _s_interval_second);
				dict.TryGetString (s_wait_all_deadKey, out _s_wait_all_dead);
				dict.TryGetString (w_secondKey, out _w_second);
				dict.TryGetString (mp_ptKey, out _mp_pt);
				dict.TryGetString (mp_wait_finishKey, out _mp_wait_finish);
				// Runs last so the GDEDataManager results replace the dictionary values just read,
				// which it receives as fallbacks.
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// Example: record key "Seq_A" reads "Seq_A_spawnsequenceid", passing the current
			// _spawnsequenceid as the second argument.
			_spawnsequenceid = GDEDataManager.GetString(_key+"_"+spawnsequenceidKey, _spawnsequenceid);
			_action = GDEDataManager.GetString(_key+"_"+actionKey, _action);
			_s_amount = GDEDataManager.GetString(_key+"_"+s_amountKey, _s_amount);
			_s_movement = GDEDataManager.GetString(_key+"_"+s_movementKey, _s_movement);
			_s_zombie_type = GDEDataManager.GetString(_key+"_"+s_zombie_typeKey, _s_zombie_type);
			_s_spawn_pt = GDEDataManager.GetString(_key+"_"+s_spawn_ptKey, _s_spawn_pt);
			_s_interval_second = GDEDataManager.GetString(_key+"_"+s_interval_secondKey, _s_interval_second);
			_s_wait_all_dead = GDEDataManager.GetString(_key+"_"+s_wait_all_deadKey, _s_wait_all_dead);
			_w_second = GDEDataManager.GetString(_key+"_"+w_secondKey, _w_second);
			_mp_pt = GDEDataManager.GetString(_key+"_"+mp_ptKey, _mp_pt);
			_mp_wait_finish = GDEDataManager.GetString(_key+"_"+mp_wait_finishKey, _mp_wait_finish);
        }
		/// <summary>
		/// Restores this field's default, fetches the record's dictionary again and copies only
		/// spawnsequenceid from it; no saved-data pass follows.
		/// </summary>
		public void Reset_spawnsequenceid()
		{
			GDEDataManager.ResetToDefault(_key, spawnsequenceidKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			// Because this reads from the dictionary alone, a saved entry for this field is not
			// reapplied until the next LoadFromDict or LoadFromSavedData.
			dict.TryGetString (spawnsequenceidKey, out _spawnsequenceid);
		}
		public void Reset_action()
		{
			GDEDataManager.ResetToDefault(_key, actionKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (actionKey, out _action);
		}
		public void Reset_s_amount()
		{
			GDEDataManager.ResetToDefault(_key, s_amountKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (s_amountKey, out _s_amount);
		}
		public void Reset_s_movement()
		{
			GDEDataManager.ResetToDefault(_key, s_movementKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (s_movementKey, out _s_movement);
		}
		public void Reset_s_zombie_type()
		{
			GDEDataManager.ResetToDefault(_key, s_zombie_typeKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (s_zombie_typeKey, out _s_zombie_type);
		}
		public void Reset_s_spawn_pt()
		{
			GDEDataManager.ResetToDefault(_key, s_spawn_ptKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (s_spawn_ptKey, out _s_spawn_pt);
		}
		public void Reset_s_interval_second()
		{
			GDEDataManager.ResetToDefault(_key, s_interval_secondKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (s_interval_secondKey, out _s_interval_second);
		}
		public void Reset_s_wait_all_dead()
		{
			GDEDataManager.ResetToDefault(_key, s_wait_all_deadKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (s_wait_all_deadKey, out _s_wait_all_dead);
		}
		/// <summary>
		/// Same pattern as the other resets, for w_second only.
		/// </summary>
		public void Reset_w_second()
		{
			GDEDataManager.ResetToDefault(_key, w_secondKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (w_secondKey, out _w_second);
		}
		public void Reset_mp_pt()
		{
			GDEDataManager.ResetToDefault(_key, mp_ptKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (mp_ptKey, out _mp_pt);
		}
		public void Reset_mp_wait_finish()
		{
			GDEDataManager.ResetToDefault(_key, mp_wait_finishKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (mp_wait_finishKey, out _mp_wait_finish);
		}
		/// <summary>
		/// Resets all eleven keys in declaration order, then reloads through LoadFromDict, which
		/// reapplies the dictionary and the saved-data pass; a null dictionary from Get leads to
		/// the saved-data-only branch.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault(_key, spawnsequenceidKey);
			GDEDataManager.ResetToDefault(_key, actionKey);
			GDEDataManager.ResetToDefault(_key, s_amountKey);
			GDEDataManager.ResetToDefault(_key, s_movementKey);
			GDEDataManager.ResetToDefault(_key, s_zombie_typeKey);
			GDEDataManager.ResetToDefault(_key, s_spawn_ptKey);
			GDEDataManager.ResetToDefault(_key, s_interval_secondKey);
			GDEDataManager.ResetToDefault(_key, s_wait_all_deadKey);
			GDEDataManager.ResetToDefault(_key, w_secondKey);
			GDEDataManager.ResetToDefault(_key, mp_ptKey);
			GDEDataManager.ResetToDefault(_key, mp_wait_finishKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			// Passing _key itself leaves the record key unchanged while LoadFromDict reassigns it.
			LoadFromDict(_key, dict);
		}
    }
}
