/*
 * Reads typed values from a parsed INI key collection, falling back to a caller-supplied default
 * when a key is absent or its text won't convert, and walks whitespace-separated per-pen lists.
 */
using System;
using IniParser.Model;

static class KeyDataCollectionExtensions
{
    public static T Get<T>(this KeyDataCollection keys, string keyName, T fallback)
    {
        try
        {
            return keys.ContainsKey(keyName) ? (T)Convert.ChangeType(keys[keyName], typeof(T)) : fallback;
        }
        catch(Exception)
        {
            return fallback;
        }
    }

    public static bool Get(this KeyDataCollection keys, string keyName, bool fallback)
    {
        // Booleans are stored as integers: "0" gives false, any other number gives true, and
        // non-numeric text keeps the fallback.
        return keys.Get<int>(keyName, fallback ? 1 : 0) != 0;
    }

    public static void ForEachPen(this KeyDataCollection keys, string keyName, int maxLength, Action<int, string> callback)
    {
        if (!keys.ContainsKey(keyName))
        {
            return;
        }

        var penList = keys[keyName].Split();

        for (var i = 0; i < penList.Length && i < maxLength; i++) { callback(i, penList[i]); }
    }
}
