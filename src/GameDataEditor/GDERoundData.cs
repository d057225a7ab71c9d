/*
 * Holds one round record: level number, game type and gold reward as integers, a float difficulty
 * multiplier, and eight strings, including a spawn sequence id, three reward options and display
 * texts. Values come in two layers. LoadFromDict copies them from a definition dictionary and then
 * calls LoadFromSavedData, which replaces each field with what GDEDataManager returns for "<record
 * key>_<field name>". Per-field Reset methods and ResetAll restore defaults through GDEDataManager
 * and re-read the dictionary. All properties are read-only to callers; only the load and reset
 * methods change the backing fields.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    public class GDERoundData : IGDEData
    {
        /// <summary>
        /// These twelve names are the dictionary keys and the saved-key suffixes; each must match
        /// the stored name exactly, including the lowercase levelnum.
        /// </summary>
        private static string levelnumKey = "levelnum";
        private static string GameTypeKey = "GameType";
        private static string GoldRewardKey = "GoldReward";
        private static string DifficultyMultiplierKey = "DifficultyMultiplier";
        private static string SpawnSequenceIDKey = "SpawnSequenceID";
        private static string RewardOption1Key = "RewardOption1";
        private static string RewardOption2Key = "RewardOption2";
        private static string RewardOption3Key = "RewardOption3";
        private static string FriendlyNameKey = "FriendlyName";
        private static string ResourceNameKey = "ResourceName";
        private static string BriefingKey = "Briefing";
        private static string MissionTextKey = "MissionText";
        /// <summary>
        /// Out arguments need fields, so the load and reset methods write these directly rather
        /// than through the properties.
        /// </summary>
        private int _levelnum;
        private int _GameType;
        private int _GoldReward;
        private float _DifficultyMultiplier;
        private string _SpawnSequenceID;
        private string _RewardOption1;
        private string _RewardOption2;
        private string _RewardOption3;
        private string _FriendlyName;
        private string _ResourceName;
        private string _Briefing;
        private string _MissionText;
		/// <summary>
		/// Leaves _key empty; until a load sets it, saved keys are built as "_levelnum" and so on,
		/// and the Reset methods query GDEDataManager with an empty record key.
		/// </summary>
		public GDERoundData()
		{
            _key = string.Empty;
		}
		public GDERoundData(string key)
		{
            _key = key;
		}
        /// <summary>
        /// As with every property here, reads return the backing field and the private setter
        /// assigns only when the value differs.
        /// </summary>
        public int levelnum
        {
            get 
			{ 
				return _levelnum; 
			} 
			private set 
			{ 
				if(_levelnum != value)  
				{ 
					_levelnum = value; 
				} 
			}
        }
        public int GameType
        {
            get 
			{ 
				return _GameType; 
			} 
			private set 
			{ 
				if(_GameType != value)  
				{ 
					_GameType = value; 
				} 
			}
        }
        public int GoldReward
        {
            get 
			{ 
				return _GoldReward; 
			} 
			private set 
			{ 
				if(_GoldReward != value)  
				{ 
					_GoldReward = value; 
				} 
			}
        }
        /// <summary>
        /// Loaded through the float variants of the helpers; changing its type means changing the
        /// TryGetFloat and GetFloat calls and Reset_DifficultyMultiplier.
        /// </summary>
        public float DifficultyMultiplier
        {
            get 
			{ 
				return _DifficultyMultiplier; 
			} 
			private set 
			{ 
				if(_DifficultyMultiplier != value)  
				{ 
					_DifficultyMultiplier = value; 
				} 
			}
        }
        /// <summary>
        /// Stored as a plain string id; this class does not resolve it to any other record.
        /// </summary>
        public string SpawnSequenceID
        {
            get 
			{ 
				return _SpawnSequenceID; 
			} 
			private set 
			{ 
				if(_SpawnSequenceID != value)  
				{ 
					_SpawnSequenceID = value; 
				} 
			}
        }
        public string RewardOption1
        {
            get 
			{ 
				return _RewardOption1; 
			} 
			private set 
			{ 
				if(_RewardOption1 != value)  
				{ 
					_RewardOption1 = value; 
				} 
			}
        }
        public string RewardOption2
        {
            get 
			{ 
				return _RewardOption2; 
			} 
			private set 
			{ 
				if(_RewardOption2 != value)  
				{ 
					_RewardOption2 = value; 
				} 
			}
        }
        public string RewardOption3
        {
            get 
			{ 
				return _RewardOption3; 
			} 
			private set 
			{ 
				if(_RewardOption3 != value)  
				{ 
					_RewardOption3 = value; 
				} 
			}
        }
        public string FriendlyName
        {
            get 
			{ 
				return _FriendlyName; 
			} 
			private set 
			{ 
				if(_FriendlyName != value)  
				{ 
					_FriendlyName = value; 
				} 
			}
        }
        public string ResourceName
        {
            get 
			{ 
				return _ResourceName; 
			} 
			private set 
			{ 
				if(_ResourceName != value)  
				{ 
					_ResourceName = value; 
				} 
			}
        }
        public string Briefing
        {
            get 
			{ 
				return _Briefing; 
			} 
			private set 
			{ 
				if(_Briefing != value)  
				{ 
					_Briefing = value; 
				} 
			}
        }
        public string MissionText
        {
            get 
			{ 
				return _MissionText; 
			} 
			private set 
			{ 
				if(_MissionText != value)  
				{ 
					_MissionText = value; 
				} 
			}
        }
		/// <summary>
		/// Sets _key first, so the saved-data pass and later resets use the record key passed here.
		/// </summary>
		public override void LoadFromDict(string dataKey, Dictionary< string, object > dict)
		{
            _key = dataKey;
			// A null dictionary skips the definition reads; only the saved-data pass runs, seeded
			// with the fields' existing values.
			if(dict == null) 
			{ 
				LoadFromSavedData (dataKey); 
			} 
			else 
			{
				dict.TryGetInt (levelnumKey, out _levelnum);
				dict.TryGetInt (GameTypeKey, out _GameType);
				dict.TryGetInt (GoldRewardKey, out _GoldReward);
				dict.TryGetFloat (DifficultyMultiplierKey, out _DifficultyMultiplier);
				dict.TryGetString (SpawnSequenceIDKey, out _SpawnSequenceID);
				dict.TryGetString (RewardOption1Key, out _RewardOption1);
				dict.TryGetString (RewardOption2Key, out _RewardOption2);
				dict.TryGetString (RewardOption3Key, out _RewardOption3);
				dict.TryGetString (FriendlyNameKey, out _FriendlyName);
				dict.TryGetString (ResourceNameKey, out _ResourceName);
				dict.TryGetString (BriefingKey, out _Briefing);
				dict.TryGetString (MissionTextKey, out _MissionText);
				// Must stay after the twelve dictionary reads, because each GDEDataManager call
				// receives the value just read as its second argument and its result overwrites
				// the field.
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// Example: record key "Round_1" gives the lookup key "Round_1_levelnum".
			_levelnum = GDEDataManager.GetInt(_key+"_"+levelnumKey, _levelnum);
			_GameType = GDEDataManager.GetInt(_key+"_"+GameTypeKey, _GameType);
			_GoldReward = GDEDataManager.GetInt(_key+"_"+GoldRewardKey, _GoldReward);
			_DifficultyMultiplier = GDEDataManager.GetFloat(_key+"_"+DifficultyMultiplierKey, _DifficultyMultiplier);
			_SpawnSequenceID = GDEDataManager.GetString(_key+"_"+SpawnSequenceIDKey, _SpawnSequenceID);
			_RewardOption1 = GDEDataManager.GetString(_key+"_"+RewardOption1Key, _RewardOption1);
			_RewardOption2 = GDEDataManager.GetString(_key+"_"+RewardOption2Key, _RewardOption2);
			_RewardOption3 = GDEDataManager.GetString(_key+"_"+RewardOption3Key, _RewardOption3);
			_FriendlyName = GDEDataManager.GetString(_key+"_"+FriendlyNameKey, _FriendlyName);
			_ResourceName = GDEDataManager.GetString(_key+"_"+ResourceNameKey, _ResourceName);
			_Briefing = GDEDataManager.GetString(_key+"_"+BriefingKey, _Briefing);
			_MissionText = GDEDataManager.GetString(_key+"_"+MissionTextKey, _MissionText);
        }
		/// <summary>
		/// Asks GDEDataManager to restore this one field's default, then fetches the record's
		/// dictionary and copies only levelnum from it; unlike LoadFromDict, saved data is not
		/// consulted afterwards.
		/// </summary>
		public void Reset_levelnum()
		{
			GDEDataManager.ResetToDefault(_key, levelnumKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			// TryGetInt writes through out into _levelnum directly, so the property setter's
			// equality check is not involved.
			dict.TryGetInt (levelnumKey, out _levelnum);
		}
		public void Reset_GameType()
		{
			GDEDataManager.ResetToDefault(_key, GameTypeKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (GameTypeKey, out _GameType);
		}
		public void Reset_GoldReward()
		{
			GDEDataManager.ResetToDefault(_key, GoldRewardKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt (GoldRewardKey, out _GoldReward);
		}
		/// <summary>
		/// Same pattern, using the float reader to match the field.
		/// </summary>
		public void Reset_DifficultyMultiplier()
		{
			GDEDataManager.ResetToDefault(_key, DifficultyMultiplierKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetFloat (DifficultyMultiplierKey, out _DifficultyMultiplier);
		}
		public void Reset_SpawnSequenceID()
		{
			GDEDataManager.ResetToDefault(_key, SpawnSequenceIDKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (SpawnSequenceIDKey, out _SpawnSequenceID);
		}
		public void Reset_RewardOption1()
		{
			GDEDataManager.ResetToDefault(_key, RewardOption1Key);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			// Each reward option has its own reset; resetting one leaves the other two fields as
			// they are.
			dict.TryGetString (RewardOption1Key, out _RewardOption1);
		}
		public void Reset_RewardOption2()
		{
			GDEDataManager.ResetToDefault(_key, RewardOption2Key);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (RewardOption2Key, out _RewardOption2);
		}
		public void Reset_RewardOption3()
		{
			GDEDataManager.ResetToDefault(_key, RewardOption3Key);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (RewardOption3Key, out _RewardOption3);
		}
		public void Reset_FriendlyName()
		{
			GDEDataManager.ResetToDefault(_key, FriendlyNameKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (FriendlyNameKey, out _FriendlyName);
		}
		public void Reset_ResourceName()
		{
			GDEDataManager.ResetToDefault(_key, ResourceNameKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (ResourceNameKey, out _ResourceName);
		}
		public void Reset_Briefing()
		{
			GDEDataManager.ResetToDefault(_key, BriefingKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (BriefingKey, out _Briefing);
		}
		public void Reset_MissionText()
		{
			GDEDataManager.ResetToDefault(_key, MissionTextKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString (MissionTextKey, out _MissionText);
		}
		/// <summary>
		/// Resets all twelve field keys, in an order different from the declarations, then reloads
		/// every field through LoadFromDict, which also reruns the saved-data pass; a null
		/// dictionary from Get takes the saved-data-only branch.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault(_key, levelnumKey);
			GDEDataManager.ResetToDefault(_key, SpawnSequenceIDKey);
			GDEDataManager.ResetToDefault(_key, GameTypeKey);
			GDEDataManager.ResetToDefault(_key, DifficultyMultiplierKey);
			GDEDataManager.ResetToDefault(_key, GoldRewardKey);
			GDEDataManager.ResetToDefault(_key, RewardOption1Key);
			GDEDataManager.ResetToDefault(_key, RewardOption2Key);
			GDEDataManager.ResetToDefault(_key, RewardOption3Key);
			GDEDataManager.ResetToDefault(_key, FriendlyNameKey);
			GDEDataManager.ResetToDefault(_key, ResourceNameKey);
			GDEDataManager.ResetToDefault(_key, BriefingKey);
			GDEDataManager.ResetToDefault(_key, MissionTextKey);
			Dictionary< string, object > dict;
			GDEDataManager.Get(_key, out dict);
			// Passing _key keeps the record key unchanged while LoadFromDict reassigns it.
			LoadFromDict(_key, dict);
		}
    }
}
