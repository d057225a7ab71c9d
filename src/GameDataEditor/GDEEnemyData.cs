/*
 * Holds one enemy type row. GameData builds one instance for each "Enemy" key, such as "walker".
 * It looks rows up either by that key or by scanning for the id field, where the first match wins.
 * Loading copies the dictionary fields and then re-reads each one from saved data, keeping the
 * loaded value as the default.
 */
using System.Collections.Generic;
namespace GameDataEditor
{
    /// <summary>
    /// One enemy type. unittype picks the human, dog or bat prefab; id is the enemy data id
    /// ZombieController.SpawnEnemy picks by.
    /// </summary>
    public class GDEEnemyData : IGDEData
    {
        private static string idKey = "id";
        private static string unittypeKey = "unittype";
        private static string maxhpKey = "maxhp";
        private static string attackdmgKey = "attackdmg";
        private static string walkspeedmultKey = "walkspeedmult";
        private static string runspeedmultKey = "runspeedmult";
        private int _id;
        private string _unittype;
        private float _maxhp;
        private float _attackdmg;
        private float _walkspeedmult;
        private float _runspeedmult;
		public GDEEnemyData()
		{
            _key = string.Empty;
		}
        public int id
        {
            get { return _id; }
        }
        public string unittype
        {
            get { return _unittype; }
        }
        public float maxhp
        {
            get { return _maxhp; }
        }
        public float attackdmg
        {
            get { return _attackdmg; }
        }
        public float walkspeedmult
        {
            get { return _walkspeedmult; }
        }
        public float runspeedmult
        {
            get { return _runspeedmult; }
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
				// id is separate from the data key. Two rows with the same id make
				// GetEnemyData(int) return whichever one its enumeration reaches first.
				dict.TryGetInt (idKey, out _id);
				dict.TryGetString (unittypeKey, out _unittype);
				dict.TryGetFloat (maxhpKey, out _maxhp);
				dict.TryGetFloat (attackdmgKey, out _attackdmg);
				dict.TryGetFloat (walkspeedmultKey, out _walkspeedmult);
				dict.TryGetFloat (runspeedmultKey, out _runspeedmult);
				LoadFromSavedData (dataKey);
			}
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
			// For data key "walker" the saved-data keys are "walker_id", "walker_maxhp" and so on.
			// A null dictionary starts these lookups from 0 and null.
			_id = GDEDataManager.GetInt(_key+"_"+idKey, _id);
			_unittype = GDEDataManager.GetString(_key+"_"+unittypeKey, _unittype);
			_maxhp = GDEDataManager.GetFloat(_key+"_"+maxhpKey, _maxhp);
			_attackdmg = GDEDataManager.GetFloat(_key+"_"+attackdmgKey, _attackdmg);
			_walkspeedmult = GDEDataManager.GetFloat(_key+"_"+walkspeedmultKey, _walkspeedmult);
			_runspeedmult = GDEDataManager.GetFloat(_key+"_"+runspeedmultKey, _runspeedmult);
        }
    }
}
