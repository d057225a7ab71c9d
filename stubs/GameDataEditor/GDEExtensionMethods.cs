// Stand-in for the Game Data Editor plug-in's dictionary helpers used by the generated data classes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameDataEditor
{
    /// <summary>
    /// The out value is always assigned: a missing field gives 0, 0f, false or an empty string.
    /// </summary>
    public static class GDEExtensionMethods
    {
        static bool TryGetRaw(Dictionary<string, object> dict, string key, out object raw)
        {
            return dict.TryGetValue(key, out raw) && raw != null;
        }

        public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value)
        {
            object raw;
            bool found = TryGetRaw(dict, key, out raw);
            value = found ? Convert.ToInt32(raw, CultureInfo.InvariantCulture) : 0;
            return found;
        }

        public static bool TryGetFloat(this Dictionary<string, object> dict, string key, out float value)
        {
            object raw;
            bool found = TryGetRaw(dict, key, out raw);
            value = found ? Convert.ToSingle(raw, CultureInfo.InvariantCulture) : 0f;
            return found;
        }

        public static bool TryGetString(this Dictionary<string, object> dict, string key, out string value)
        {
            object raw;
            bool found = TryGetRaw(dict, key, out raw);
            value = found ? Convert.ToString(raw, CultureInfo.InvariantCulture) : string.Empty;
            return found;
        }

        public static bool TryGetBool(this Dictionary<string, object> dict, string key, out bool value)
        {
            object raw;
            bool found = TryGetRaw(dict, key, out raw);
            value = found && Convert.ToBoolean(raw, CultureInfo.InvariantCulture);
            return found;
        }
    }
}
