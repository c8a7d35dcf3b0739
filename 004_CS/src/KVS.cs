using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;

namespace CommonCS
{
    /// <summary>
    /// A record of string keys and string values: what a JSON object of the control service's replies is read into.
    /// The typed getters read a missing or unreadable value as the type's default; the getters with an out value
    /// tell whether the key is there and its value reads. Numbers are read and written in the invariant culture,
    /// enums as their numbers, bools as "True"/"False" (read also as "true", "1", "0" or any integer), job ids as hex.
    /// </summary>
    public class KVS : Dictionary<string, string>
    {
        public string GetString(string key)
        {
            string value;
            TryGetValue(key, out value);
            return value;
        }

        public bool GetString(string key, out string value)
        {
            return TryGetValue(key, out value);
        }

        public int GetInt(string key)
        {
            int value;
            GetInt(key, out value);
            return value;
        }

        public bool GetInt(string key, out int value)
        {
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public uint GetUInt(string key)
        {
            uint value;
            GetUInt(key, out value);
            return value;
        }

        public bool GetUInt(string key, out uint value)
        {
            return uint.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public double GetDouble(string key)
        {
            double value;
            GetDouble(key, out value);
            return value;
        }

        public bool GetDouble(string key, out double value)
        {
            return double.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public bool GetBool(string key)
        {
            bool value;
            GetBool(key, out value);
            return value;
        }

        public bool GetBool(string key, out bool value)
        {
            return ReadBool(GetString(key), out value);
        }

        /// <summary>A job id and the like, written in hex ("1A2B").</summary>
        public uint GetHex(string key)
        {
            uint value;
            uint.TryParse(GetString(key), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>A point written "x,y" (further numbers after them are left out); (0,0) when missing or unreadable.</summary>
        public PointT<int> GetPointT(string key)
        {
            string text = GetString(key);
            string[] parts = text == null ? new string[0] : text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int x, y;
            if (parts.Length < 2
                || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
                return new PointT<int>(0, 0);
            return new PointT<int>(x, y);
        }

        public void SetValue<T>(string key, T value) where T : IConvertible
        {
            this[key] = value.ToInvariantString();
        }

        /// <summary>Writes the point as "x,y".</summary>
        public void SetValue<T>(string key, PointT<T> point) where T : IConvertible
        {
            this[key] = point.X.ToInvariantString() + "," + point.Y.ToInvariantString();
        }

        /// <summary>Sets the values of the other record's keys, adding the keys that are new.</summary>
        public void Merge(IDictionary<string, string> other)
        {
            foreach (var pair in other)
                this[pair.Key] = pair.Value;
        }

        /// <summary>
        /// With fromKvs, sets the target's property of that name to the value of the key of that name, converted to the
        /// property's type (a bool, a number, a string); a missing key or an unreadable
        /// value leaves the property as it is. Without fromKvs, writes the property's value to the key.
        /// </summary>
        public void GetSetProp(object target, string prop, bool fromKvs)
        {
            PropertyInfo info = target.GetType().GetProperty(prop);
            if (!fromKvs)
            {
                this[prop] = ((IConvertible)info.GetValue(target, null)).ToInvariantString();
                return;
            }
            string text;
            if (!TryGetValue(prop, out text) || text == null)
                return;
            Type type = info.PropertyType;
            object value;
            try
            {
                if (type == typeof(bool))
                {
                    bool b;
                    if (!ReadBool(text, out b))
                        return;
                    value = b;
                }
                else
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception x) when (x is FormatException || x is OverflowException)
            {
                return;
            }
            info.SetValue(target, value, null);
        }

        public string ToJSON()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static string ToJSON(IEnumerable<KVS> records)
        {
            return JsonConvert.SerializeObject(records);
        }

        private static bool ReadBool(string text, out bool value)
        {
            int number;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                value = number != 0;
                return true;
            }
            return bool.TryParse(text, out value);
        }
    }
}
