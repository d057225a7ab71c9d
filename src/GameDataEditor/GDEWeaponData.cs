/*
 * Holds one weapon's tuning values (nine ints, twelve floats and a name) and fills them in two
 * passes. LoadFromDict copies each value out of a dictionary, then LoadFromSavedData runs every
 * field through GDEDataManager under a per-weapon key, passing the dictionary value as the second
 * argument. The public properties expose the backing fields read-only to other classes. The Reset_
 * methods and ResetAll ask GDEDataManager to restore defaults for one key or all keys of this
 * weapon, then re-read the affected fields. _key must therefore be set, by a constructor or a load
 * call, before any of these run.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
	public class GDEWeaponData : IGDEData
	{
		/// <summary>
		/// Each key is used twice: as the entry name read from the source dictionary, and, after
		/// the weapon key and an underscore, as the saved-data key in LoadFromSavedData. Renaming
		/// one changes both lookups at once, so data stored under the old name would no longer be
		/// found.
		/// </summary>
		private static string ClipSizeKey = "ClipSize";
		private static string SingleBulletCostKey = "SingleBulletCost";
		private static string MagazineCostKey = "MagazineCost";
		private static string UnlockCostKey = "UnlockCost";
		private static string UnlockRankKey = "UnlockRank";
		private static string DiaStartLevelKey = "DiaStartLevel";
		private static string MaxUpgradeLevelKey = "MaxUpgradeLevel";
		private static string HasScopeKey = "HasScope";
		private static string ScopeTypeKey = "ScopeType";
		private static string ShotDamageKey = "ShotDamage";
		private static string ShootCooldownKey = "ShootCooldown";
		private static string ReloadTimeKey = "ReloadTime";
		private static string UpgradeCostGoldBaseKey = "UpgradeCostGoldBase";
		private static string AnimationReloadTimeKey = "AnimationReloadTime";
		private static string AnimationShootTimeKey = "AnimationShootTime";
		private static string BaseCritChanceKey = "BaseCritChance";
		private static string CritPerLevelKey = "CritPerLevel";
		private static string DamagePerLevelKey = "DamagePerLevel";
		private static string ReloadTimePerLevelKey = "ReloadTimePerLevel";
		private static string FireRatePerLevelKey = "FireRatePerLevel";
		private static string UpgradeCostDiaBaseKey = "UpgradeCostDiaBase";
		private static string nameKey = "name";

		/// <summary>
		/// Backing fields are passed as out arguments to the TryGet helpers and written directly by
		/// the load and reset methods; C# does not allow a property as an out argument, which is
		/// why these are plain fields.
		/// </summary>
		private int _ClipSize;
		private int _SingleBulletCost;
		private int _MagazineCost;
		private int _UnlockCost;
		private int _UnlockRank;
		private int _DiaStartLevel;
		private int _MaxUpgradeLevel;
		/// <summary>
		/// HasScope is stored and loaded as an int, through TryGetInt and GetInt, not as a bool.
		/// </summary>
		private int _HasScope;
		private int _ScopeType;
		private float _ShotDamage;
		private float _ShootCooldown;
		private float _ReloadTime;
		private float _UpgradeCostGoldBase;
		private float _AnimationReloadTime;
		private float _AnimationShootTime;
		private float _BaseCritChance;
		private float _CritPerLevel;
		private float _DamagePerLevel;
		private float _ReloadTimePerLevel;
		private float _FireRatePerLevel;
		private float _UpgradeCostDiaBase;
		private string _name;

		/// <summary>
		/// Used when creating data from code.
		/// DO NOT USE FOR GETTING DATA!
		/// </summary>
		public GDEWeaponData()
		{
			_key = string.Empty;
		}
		/// <summary>
		/// The given key prefixes every saved-data lookup; for example a key of "rifle" makes
		/// LoadFromSavedData read "rifle_ClipSize". Construction loads nothing: fields stay at zero
		/// or null until LoadFromDict or LoadFromSavedData is called.
		/// </summary>
		public GDEWeaponData( string key )
		{
			_key = key;
		}
		/// <summary>
		/// Like every property below, the getter returns the backing field and the private setter
		/// skips the write when the value is unchanged; the class's own load and reset code
		/// bypasses the setter and writes the field directly.
		/// </summary>
		public int ClipSize
		{
			get
			{
				return _ClipSize;
			}
			private set
			{
				if( _ClipSize != value )
				{
					_ClipSize = value;
				}
			}
		}
		public int SingleBulletCost
		{
			get
			{
				return _SingleBulletCost;
			}
			private set
			{
				if( _SingleBulletCost != value )
				{
					_SingleBulletCost = value;
				}
			}
		}
		public int MagazineCost
		{
			get
			{
				return _MagazineCost;
			}
			private set
			{
				if( _MagazineCost != value )
				{
					_MagazineCost = value;
				}
			}
		}
		public int UnlockCost
		{
			get
			{
				return _UnlockCost;
			}
			private set
			{
				if( _UnlockCost != value )
				{
					_UnlockCost = value;
				}
			}
		}
		public int UnlockRank
		{
			get
			{
				return _UnlockRank;
			}
			private set
			{
				if( _UnlockRank != value )
				{
					_UnlockRank = value;
				}
			}
		}
		public int DiaStartLevel
		{
			get
			{
				return _DiaStartLevel;
			}
			private set
			{
				if( _DiaStartLevel != value )
				{
					_DiaStartLevel = value;
				}
			}
		}
		public int MaxUpgradeLevel
		{
			get
			{
				return _MaxUpgradeLevel;
			}
			private set
			{
				if( _MaxUpgradeLevel != value )
				{
					_MaxUpgradeLevel = value;
				}
			}
		}
		public int HasScope
		{
			get
			{
				return _HasScope;
			}
			private set
			{
				if( _HasScope != value )
				{
					_HasScope = value;
				}
			}
		}
		public int ScopeType
		{
			get
			{
				return _ScopeType;
			}
			private set
			{
				if( _ScopeType != value )
				{
					_ScopeType = value;
				}
			}
		}
		public float ShotDamage
		{
			get
			{
				return _ShotDamage;
			}
			private set
			{
				if( _ShotDamage != value )
				{
					_ShotDamage = value;
				}
			}
		}
		public float ShootCooldown
		{
			get
			{
				return _ShootCooldown;
			}
			private set
			{
				if( _ShootCooldown != value )
				{
					_ShootCooldown = value;
				}
			}
		}
		public float ReloadTime
		{
			get
			{
				return _ReloadTime;
			}
			private set
			{
				if( _ReloadTime != value )
				{
					_ReloadTime = value;
				}
			}
		}
		public float UpgradeCostGoldBase
		{
			get
			{
				return _UpgradeCostGoldBase;
			}
			private set
			{
				if( _UpgradeCostGoldBase != value )
				{
					_UpgradeCostGoldBase = value;
				}
			}
		}
		public float AnimationReloadTime
		{
			get
			{
				return _AnimationReloadTime;
			}
			private set
			{
				if( _AnimationReloadTime != value )
				{
					_AnimationReloadTime = value;
				}
			}
		}
		public float AnimationShootTime
		{
			get
			{
				return _AnimationShootTime;
			}
			private set
			{
				if( _AnimationShootTime != value )
				{
					_AnimationShootTime = value;
				}
			}
		}
		public float BaseCritChance
		{
			get
			{
				return _BaseCritChance;
			}
			private set
			{
				if( _BaseCritChance != value )
				{
					_BaseCritChance = value;
				}
			}
		}
		public float CritPerLevel
		{
			get
			{
				return _CritPerLevel;
			}
			private set
			{
				if( _CritPerLevel != value )
				{
					_CritPerLevel = value;
				}
			}
		}
		public float DamagePerLevel
		{
			get
			{
				return _DamagePerLevel;
			}
			private set
			{
				if( _DamagePerLevel != value )
				{
					_DamagePerLevel = value;
				}
			}
		}
		public float ReloadTimePerLevel
		{
			get
			{
				return _ReloadTimePerLevel;
			}
			private set
			{
				if( _ReloadTimePerLevel != value )
				{
					_ReloadTimePerLevel = value;
				}
			}
		}
		public float FireRatePerLevel
		{
			get
			{
				return _FireRatePerLevel;
			}
			private set
			{
				if( _FireRatePerLevel != value )
				{
					_FireRatePerLevel = value;
				}
			}
		}
		public float UpgradeCostDiaBase
		{
			get
			{
				return _UpgradeCostDiaBase;
			}
			private set
			{
				if( _UpgradeCostDiaBase != value )
				{
					_UpgradeCostDiaBase = value;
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
				if( _name != value )
				{
					_name = value;
				}
			}
		}
		/// <summary>
		/// Sets _key first because LoadFromSavedData and the Reset_ methods build their lookups
		/// from it. With a dictionary, each field is first taken from the entry under its key, and
		/// then LoadFromSavedData runs, so its results are the last values written to each field.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict )
		{
			_key = dataKey;
			// A null dictionary skips the dictionary step entirely; LoadFromSavedData then
			// receives whatever the fields already hold, which is zero or null on a fresh object.
			if( dict == null )
			{
				LoadFromSavedData( dataKey );
				return;
			}
			// Ints, floats and the string use separate TryGet helpers matched to each field's
			// declared type. Changing a field's type means changing its helper here, its
			// GDEDataManager getter in LoadFromSavedData and its Reset_ method together.
			dict.TryGetInt( ClipSizeKey, out _ClipSize );
			dict.TryGetInt( SingleBulletCostKey, out _SingleBulletCost );
			dict.TryGetInt( MagazineCostKey, out _MagazineCost );
			dict.TryGetInt( UnlockCostKey, out _UnlockCost );
			dict.TryGetInt( UnlockRankKey, out _UnlockRank );
			dict.TryGetInt( DiaStartLevelKey, out _DiaStartLevel );
			dict.TryGetInt( MaxUpgradeLevelKey, out _MaxUpgradeLevel );
			dict.TryGetInt( HasScopeKey, out _HasScope );
			dict.TryGetInt( ScopeTypeKey, out _ScopeType );
			dict.TryGetFloat( ShotDamageKey, out _ShotDamage );
			dict.TryGetFloat( ShootCooldownKey, out _ShootCooldown );
			dict.TryGetFloat( ReloadTimeKey, out _ReloadTime );
			dict.TryGetFloat( UpgradeCostGoldBaseKey, out _UpgradeCostGoldBase );
			dict.TryGetFloat( AnimationReloadTimeKey, out _AnimationReloadTime );
			dict.TryGetFloat( AnimationShootTimeKey, out _AnimationShootTime );
			dict.TryGetFloat( BaseCritChanceKey, out _BaseCritChance );
			dict.TryGetFloat( CritPerLevelKey, out _CritPerLevel );
			dict.TryGetFloat( DamagePerLevelKey, out _DamagePerLevel );
			dict.TryGetFloat( ReloadTimePerLevelKey, out _ReloadTimePerLevel );
			dict.TryGetFloat( FireRatePerLevelKey, out _FireRatePerLevel );
			dict.TryGetFloat( UpgradeCostDiaBaseKey, out _UpgradeCostDiaBase );
			dict.TryGetString( nameKey, out _name );
			// Must run after the dictionary reads; in the other order the dictionary values would
			// overwrite what GDEDataManager returned.
			LoadFromSavedData( dataKey );
		}
		/// <summary>
		/// Also sets _key, so calling it directly with a different key re-targets this object for
		/// later Reset_ and ResetAll calls.
		/// </summary>
		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			// Each lookup key is the weapon key, an underscore and the field key, e.g. "rifle" and
			// ClipSizeKey give "rifle_ClipSize". The field's current value is passed as the second
			// argument, which is how the dictionary value loaded just before reaches the getter.
			_ClipSize = GDEDataManager.GetInt( _key + "_" + ClipSizeKey, _ClipSize );
			_SingleBulletCost = GDEDataManager.GetInt( _key + "_" + SingleBulletCostKey, _SingleBulletCost );
			_MagazineCost = GDEDataManager.GetInt( _key + "_" + MagazineCostKey, _MagazineCost );
			_UnlockCost = GDEDataManager.GetInt( _key + "_" + UnlockCostKey, _UnlockCost );
			_UnlockRank = GDEDataManager.GetInt( _key + "_" + UnlockRankKey, _UnlockRank );
			_DiaStartLevel = GDEDataManager.GetInt( _key + "_" + DiaStartLevelKey, _DiaStartLevel );
			_MaxUpgradeLevel = GDEDataManager.GetInt( _key + "_" + MaxUpgradeLevelKey, _MaxUpgradeLevel );
			_HasScope = GDEDataManager.GetInt( _key + "_" + HasScopeKey, _HasScope );
			_ScopeType = GDEDataManager.GetInt( _key + "_" + ScopeTypeKey, _ScopeType );
			_ShotDamage = GDEDataManager.GetFloat( _key + "_" + ShotDamageKey, _ShotDamage );
			_ShootCooldown = GDEDataManager.GetFloat( _key + "_" + ShootCooldownKey, _ShootCooldown );
			_ReloadTime = GDEDataManager.GetFloat( _key + "_" + ReloadTimeKey, _ReloadTime );
			_UpgradeCostGoldBase = GDEDataManager.GetFloat( _key + "_" + UpgradeCostGoldBaseKey, _UpgradeCostGoldBase );
			_AnimationReloadTime = GDEDataManager.GetFloat( _key + "_" + AnimationReloadTimeKey, _AnimationReloadTime );
			_AnimationShootTime = GDEDataManager.GetFloat( _key + "_" + AnimationShootTimeKey, _AnimationShootTime );
			_BaseCritChance = GDEDataManager.GetFloat( _key + "_" + BaseCritChanceKey, _BaseCritChance );
			_CritPerLevel = GDEDataManager.GetFloat( _key + "_" + CritPerLevelKey, _CritPerLevel );
			_DamagePerLevel = GDEDataManager.GetFloat( _key + "_" + DamagePerLevelKey, _DamagePerLevel );
			_ReloadTimePerLevel = GDEDataManager.GetFloat( _key + "_" + ReloadTimePerLevelKey, _ReloadTimePerLevel );
			_FireRatePerLevel = GDEDataManager.GetFloat( _key + "_" + FireRatePerLevelKey, _FireRatePerLevel );
			_UpgradeCostDiaBase = GDEDataManager.GetFloat( _key + "_" + UpgradeCostDiaBaseKey, _UpgradeCostDiaBase );
			// name is the only string field and goes through GetString; on an object never loaded
			// from a dictionary the value passed along is null.
			_name = GDEDataManager.GetString( _key + "_" + nameKey, _name );
		}
		/// <summary>
		/// Restores one field. GDEDataManager is first told to reset this weapon's ClipSize entry,
		/// then the weapon's dictionary is fetched and ClipSize alone is read back from it, leaving
		/// every other field as it was. Each Reset_ method below repeats this pattern for its own
		/// key and type-matched TryGet helper.
		/// </summary>
		public void Reset_ClipSize()
		{
			GDEDataManager.ResetToDefault( _key, ClipSizeKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			// Unlike ResetAll, no LoadFromSavedData pass follows, so the field takes the
			// dictionary value directly.
			dict.TryGetInt( ClipSizeKey, out _ClipSize );
		}
		
		public void Reset_SingleBulletCost()
		{
			GDEDataManager.ResetToDefault( _key, SingleBulletCostKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( SingleBulletCostKey, out _SingleBulletCost );
		}
		
		public void Reset_MagazineCost()
		{
			GDEDataManager.ResetToDefault( _key, MagazineCostKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( MagazineCostKey, out _MagazineCost );
		}
		
		public void Reset_UnlockCost()
		{
			GDEDataManager.ResetToDefault( _key, UnlockCostKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( UnlockCostKey, out _UnlockCost );
		}
		
		public void Reset_UnlockRank()
		{
			GDEDataManager.ResetToDefault( _key, UnlockRankKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( UnlockRankKey, out _UnlockRank );
		}
		
		public void Reset_DiaStartLevel()
		{
			GDEDataManager.ResetToDefault( _key, DiaStartLevelKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( DiaStartLevelKey, out _DiaStartLevel );
		}
		
		public void Reset_MaxUpgradeLevel()
		{
			GDEDataManager.ResetToDefault( _key, MaxUpgradeLevelKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( MaxUpgradeLevelKey, out _MaxUpgradeLevel );
		}
		
		public void Reset_HasScope()
		{
			GDEDataManager.ResetToDefault( _key, HasScopeKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( HasScopeKey, out _HasScope );
		}
		
		public void Reset_ScopeType()
		{
			GDEDataManager.ResetToDefault( _key, ScopeTypeKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetInt( ScopeTypeKey, out _ScopeType );
		}
		
		/// <summary>
		/// Float fields are read back with TryGetFloat; otherwise the steps match the int resets
		/// above.
		/// </summary>
		public void Reset_ShotDamage()
		{
			GDEDataManager.ResetToDefault( _key, ShotDamageKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( ShotDamageKey, out _ShotDamage );
		}
		
		public void Reset_ShootCooldown()
		{
			GDEDataManager.ResetToDefault( _key, ShootCooldownKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( ShootCooldownKey, out _ShootCooldown );
		}
		
		public void Reset_ReloadTime()
		{
			GDEDataManager.ResetToDefault( _key, ReloadTimeKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( ReloadTimeKey, out _ReloadTime );
		}
		
		public void Reset_UpgradeCostGoldBase()
		{
			GDEDataManager.ResetToDefault( _key, UpgradeCostGoldBaseKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( UpgradeCostGoldBaseKey, out _UpgradeCostGoldBase );
		}
		
		public void Reset_AnimationReloadTime()
		{
			GDEDataManager.ResetToDefault( _key, AnimationReloadTimeKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( AnimationReloadTimeKey, out _AnimationReloadTime );
		}
		
		public void Reset_AnimationShootTime()
		{
			GDEDataManager.ResetToDefault( _key, AnimationShootTimeKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( AnimationShootTimeKey, out _AnimationShootTime );
		}
		
		public void Reset_BaseCritChance()
		{
			GDEDataManager.ResetToDefault( _key, BaseCritChanceKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( BaseCritChanceKey, out _BaseCritChance );
		}
		
		public void Reset_CritPerLevel()
		{
			GDEDataManager.ResetToDefault( _key, CritPerLevelKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( CritPerLevelKey, out _CritPerLevel );
		}
		
		public void Reset_DamagePerLevel()
		{
			GDEDataManager.ResetToDefault( _key, DamagePerLevelKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( DamagePerLevelKey, out _DamagePerLevel );
		}
		
		public void Reset_ReloadTimePerLevel()
		{
			GDEDataManager.ResetToDefault( _key, ReloadTimePerLevelKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( ReloadTimePerLevelKey, out _ReloadTimePerLevel );
		}
		
		public void Reset_FireRatePerLevel()
		{
			GDEDataManager.ResetToDefault( _key, FireRatePerLevelKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( FireRatePerLevelKey, out _FireRatePerLevel );
		}
		
		public void Reset_UpgradeCostDiaBase()
		{
			GDEDataManager.ResetToDefault( _key, UpgradeCostDiaBaseKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetFloat( UpgradeCostDiaBaseKey, out _UpgradeCostDiaBase );
		}
		
		/// <summary>
		/// name is read back with TryGetString, the only non-numeric helper used by the resets.
		/// </summary>
		public void Reset_name()
		{
			GDEDataManager.ResetToDefault( _key, nameKey );
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			dict.TryGetString( nameKey, out _name );
		}
		
		/// <summary>
		/// Resets all 22 keys of this weapon, in an order unrelated to the field declarations, then
		/// reloads the whole object through LoadFromDict instead of re-reading fields one by one.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, nameKey );
			
			GDEDataManager.ResetToDefault( _key, ShotDamageKey );
			
			GDEDataManager.ResetToDefault( _key, ClipSizeKey );
			
			GDEDataManager.ResetToDefault( _key, ShootCooldownKey );
			
			GDEDataManager.ResetToDefault( _key, ReloadTimeKey );
			
			GDEDataManager.ResetToDefault( _key, SingleBulletCostKey );
			
			GDEDataManager.ResetToDefault( _key, MagazineCostKey );
			
			GDEDataManager.ResetToDefault( _key, UpgradeCostGoldBaseKey );
			
			GDEDataManager.ResetToDefault( _key, UnlockCostKey );
			
			GDEDataManager.ResetToDefault( _key, UnlockRankKey );
			
			GDEDataManager.ResetToDefault( _key, AnimationReloadTimeKey );
			
			GDEDataManager.ResetToDefault( _key, AnimationShootTimeKey );
			
			GDEDataManager.ResetToDefault( _key, BaseCritChanceKey );
			
			GDEDataManager.ResetToDefault( _key, CritPerLevelKey );
			
			GDEDataManager.ResetToDefault( _key, DamagePerLevelKey );
			
			GDEDataManager.ResetToDefault( _key, ReloadTimePerLevelKey );
			
			GDEDataManager.ResetToDefault( _key, FireRatePerLevelKey );
			
			GDEDataManager.ResetToDefault( _key, UpgradeCostDiaBaseKey );
			
			GDEDataManager.ResetToDefault( _key, DiaStartLevelKey );
			
			GDEDataManager.ResetToDefault( _key, MaxUpgradeLevelKey );
			
			GDEDataManager.ResetToDefault( _key, HasScopeKey );
			
			GDEDataManager.ResetToDefault( _key, ScopeTypeKey );
			
			// LoadFromDict repeats the saved-data pass afterwards. If Get yields a null
			// dictionary, LoadFromDict falls back to that pass alone, using the current field
			// values as defaults.
			Dictionary<string, object> dict;
			GDEDataManager.Get( _key, out dict );
			LoadFromDict( _key, dict );
		}
	}
}
