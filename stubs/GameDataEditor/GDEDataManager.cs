// Stand-in for the Game Data Editor plug-in's runtime: reads the JSON data file, saved overrides live in PlayerPrefs.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
    /// <summary>
    /// The data file is one JSON object: entry key -> { "_gdeSchema": schema, field: value, ... }.
    /// Entries keep their file order. A saved override is the PlayerPrefs value under "key_field".
    /// </summary>
    public static class GDEDataManager
    {
        const string SCHEMA_FIELD = "_gdeSchema";

        static Dictionary<string, Dictionary<string, object>> dataDictionary = new Dictionary<string, Dictionary<string, object>>();

        public static void Init(string dataFileName)
        {
            TextAsset asset = Resources.Load<TextAsset>(dataFileName);
            dataDictionary = new Dictionary<string, Dictionary<string, object>>();
            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
                {
                    var fields = new Dictionary<string, object>();
                    foreach (JsonProperty field in entry.Value.EnumerateObject())
                    {
                        fields[field.Name] = ToValue(field.Value);
                    }
                    dataDictionary[entry.Name] = fields;
                }
            }
        }

        static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    int i;
                    if (e.TryGetInt32(out i))
                        return i;
                    return e.GetSingle();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static bool Get(string key, out Dictionary<string, object> data)
        {
            return dataDictionary.TryGetValue(key, out data);
        }

        /// <summary>
        /// Keys of every entry of the schema, in file order.
        /// </summary>
        public static bool GetAllDataKeysBySchema(string schema, out List<string> dataKeys)
        {
            dataKeys = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, object>> entry in dataDictionary)
            {
                string entrySchema;
                if (entry.Value.TryGetString(SCHEMA_FIELD, out entrySchema) && entrySchema == schema)
                {
                    dataKeys.Add(entry.Key);
                }
            }
            return dataKeys.Count > 0;
        }

        public static int GetInt(string key, int defaultVal)
        {
            return PlayerPrefs.GetInt(key, defaultVal);
        }

        public static float GetFloat(string key, float defaultVal)
        {
            return PlayerPrefs.GetFloat(key, defaultVal);
        }

        public static string GetString(string key, string defaultVal)
        {
            return PlayerPrefs.GetString(key, defaultVal);
        }

        public static bool GetBool(string key, bool defaultVal)
        {
            return PlayerPrefs.GetInt(key, defaultVal ? 1 : 0) == 1;
        }

        /// <summary>
        /// Deletes the saved override of one field, so the table value applies again.
        /// </summary>
        public static void ResetToDefault(string key, string field)
        {
            PlayerPrefs.DeleteKey(key + "_" + field);
        }
    }
}
