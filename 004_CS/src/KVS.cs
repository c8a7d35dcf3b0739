using System.Collections.Generic;
using System.Globalization;

namespace CommonCS
{
    /// <summary>
    /// A record of string keys and string values: what a JSON object of the control service's replies is read into.
    /// The typed getters read a missing or unreadable value as the type's default.
    /// </summary>
    public class KVS : Dictionary<string, string>
    {
        public string GetString(string key)
        {
            string value;
            TryGetValue(key, out value);
            return value;
        }

        public int GetInt(string key)
        {
            int value;
            int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
