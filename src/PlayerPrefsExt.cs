/*
 * Keeps typed preferences as strings in a static dictionary keyed by PrefKeys, mirrored into
 * PlayerPrefs under each key's enum name. LoadPrefs rebuilds the dictionary from PlayerPrefs and
 * raises onPrefChanged for each key it finds; every setter goes through SaveData, which updates
 * the dictionary, writes and saves PlayerPrefs and raises the event. Getters read only the
 * dictionary, so LoadPrefs must run first or saved values look missing. The scalar getters and
 * Get<T> write the default back when a key is missing, so a first read persists it and fires the
 * event; the array getters do not.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// CLASS : PlayerPrefsExt
/// </summary>

public class PlayerPrefsExt
{
    /// <summary>
    /// Each member's name is its PlayerPrefs key, so renaming a member leaves its saved value under
    /// the old key where LoadPrefs no longer finds it.
    /// </summary>
    public enum PrefKeys
    {
        Music,
        NoAds,
        XP,
		Achievement1,
		Achievement2,
		Achievement3,
		Achievement4,
		Achievement5,
		Achievement6,
		Achievement7,
		Achievement8,
		Achievement9,
		Achievement10,
		Achievement11,
		Achievement12,
		Achievement13,
		Achievement14,
		Achievement15,
		Achievement16,
		Achievement17,
		Achievement18,
		Achievement19,
		Achievement20,
		Achievement21,
		Achievement22,
		Achievement23,
		Achievement24,
		Achievement25,
		Abilities,
		EnergyAmount,
		EnergyTime,
    }

    public delegate void PrefChanged(PrefKeys key, string newValue);
    /// <summary>
    /// Raised once per stored key during LoadPrefs and once per save, including the defaults
    /// written back by getters; subscribers added after LoadPrefs do not see the loaded values.
    /// </summary>
    public static event PrefChanged onPrefChanged;

    /// <summary>
    /// Separates array elements inside one stored string; an element whose text contains this
    /// character would read back as several elements.
    /// </summary>
    private const char ArraySeparator = '\u0003';

    static Dictionary<PrefKeys, string> values = new Dictionary<PrefKeys, string>();

    public static void LoadPrefs()
    {
        var prefKeys = Enum.GetNames(typeof(PrefKeys));
        var keyCount = prefKeys.Length;
        var keyEnums = (PrefKeys[]) Enum.GetValues(typeof (PrefKeys));

        // A fresh dictionary means only keys present in PlayerPrefs are known after loading.
        values = new Dictionary<PrefKeys, string>();

        var text = "PlayerPrefsExt > loading prefs\n";

        // Move all PlayerPrefs that exist in enum to dictionary
        for (var i = 0; i < keyCount; i++)
        {
            // Pairs names and values by index, which works because Enum.GetNames and
            // Enum.GetValues both list members in the same order.
            if (PlayerPrefs.HasKey(prefKeys[i]))
            {
                values[keyEnums[i]] = PlayerPrefs.GetString(prefKeys[i]);
                text += "\t" + prefKeys[i] + " => " + values[keyEnums[i]] + "\n";

                if(onPrefChanged != null)
                    onPrefChanged(keyEnums[i], values[keyEnums[i]]);
            }
        }

        Debug.Log(text);
    }

    public static void SavePrefs()
    {
        var prefKeys = Enum.GetNames(typeof(PrefKeys));
        var keyCount = prefKeys.Length;
        var keyEnums = (PrefKeys[])Enum.GetValues(typeof(PrefKeys));

        // Save all dictionary entries to PlayerPrefs
        for (var i = 0; i < keyCount; i++)
        {
            // Only keys present in the dictionary are written; others in PlayerPrefs are left
            // untouched.
            if (values.ContainsKey(keyEnums[i]))
                PlayerPrefs.SetString(prefKeys[i], values[keyEnums[i]]);
        }

        PlayerPrefs.Save();
    }

    private static void SaveData(PrefKeys key, string data)
    {
        values[key] = data;
        PlayerPrefs.SetString(Enum.GetName(typeof(PrefKeys), key), data);
        PlayerPrefs.Save();

        if(onPrefChanged != null)
            onPrefChanged(key, data);
    }

    public static bool GetBool(PrefKeys key, bool defaultValue = false)
    {
        var stringValue = string.Empty;
        if (values.TryGetValue(key, out stringValue))
        {
            try
            {
                // bool.Parse accepts "True" and "False" in any case, which matches what SetBool
                // stores; other text falls back to the default without overwriting the stored
                // value.
                return bool.Parse(stringValue);
            }
            catch
            {
                return defaultValue;
            }
        }
        else
        {
            // Not found, save default value and return it
            SetBool(key, defaultValue);
            return defaultValue;
        }
    }

    public static int GetInt(PrefKeys key, int defaultValue = 0)
    {
        var stringValue = string.Empty;
        if (values.TryGetValue(key, out stringValue))
        {
            // int.Parse throws on stored text that is not an integer; no default is used in that
            // case.
            return int.Parse(stringValue);
        }
        else
        {
            // Not found, save default value and return it
            SetInt(key, defaultValue);
            return defaultValue;
        }
    }

    /// <summary>
    /// Elements are converted with Convert.ChangeType, so an int array saved as three values joined
    /// by the separator reads back as a three-element int array; a missing key returns null and
    /// writes nothing.
    /// </summary>
    public static T[] GetArray<T>(PrefKeys key)
    {
        var stringValue = string.Empty;
        if (values.TryGetValue(key, out stringValue))
        {
            // An empty array is saved as an empty string, which reads back as no elements.
            var stringArray = stringValue == string.Empty ? new string[0] : stringValue.Split(ArraySeparator);
            var arrayLength = stringArray.Length;
            var array = new T[arrayLength];

            for (var i = 0; i < arrayLength; i++)
            {
                array[i] = (T) Convert.ChangeType(stringArray[i], typeof (T));
            }

            return array;
        }
        return null;
    }

	public static T[] GetEnumArray<T>(PrefKeys key)
	{
		var stringValue = string.Empty;
		if (values.TryGetValue(key, out stringValue))
		{
			// An empty array is saved as an empty string, which reads back as no elements.
			var stringArray = stringValue == string.Empty ? new string[0] : stringValue.Split(ArraySeparator);
			var arrayLength = stringArray.Length;
			var array = new T[arrayLength];
			
			for (var i = 0; i < arrayLength; i++)
			{
				// Enum.Parse accepts the member names that SetEnumArray stores, so enum arrays
				// round-trip by name.
				array[i] = (T) Enum.Parse(typeof(T), stringArray[i]);
			}
			
			return array;
		}
		// Unlike GetArray, a missing key yields an empty array rather than null.
		return new T[0];
	}

    public static float GetFloat(PrefKeys key, float defaultValue)
    {
        var stringValue = string.Empty;
        if (values.TryGetValue(key, out stringValue))
        {
            // Parse and return
            return Single.Parse(stringValue);
        }
        else
        {
            // Not found, save default value and return it
            SetFloat(key, defaultValue);
            return defaultValue;
        }
    }

    public static long GetLong(PrefKeys key, long defaultValue)
    {
        var stringValue = string.Empty;
        if (values.TryGetValue(key, out stringValue))
        {
            // Parse and return
            return Int64.Parse(stringValue);
        }
        else
        {
            // Not found, save default value and return it
            SetLong(key, defaultValue);
            return defaultValue;
        }
    }

    public static T Get<T>(PrefKeys key, T defaultValue)
    {
        var stringValue = string.Empty;
        if (values.TryGetValue(key, out stringValue))
        {
            // If type of T is string, parse string as T, return result
            if (typeof (T) == typeof (String))
            {
                // A string is returned as stored, without any parsing.
                return (T) Convert.ChangeType(stringValue, typeof(T));
            }

            // If type of T is not string, try finding a Parse method on T
            var parseInfo = typeof(T).GetMethod("Parse", new Type[] { typeof(string) });

            // Found .Parse method, invoke it and convert to T
            if (parseInfo != null)
            {
                try
                {
                    // Parse is invoked with no target, so it must be static; any exception,
                    // including one thrown inside Parse, returns the default.
                    return (T) parseInfo.Invoke(null, new object[] {stringValue});
                }
                catch
                {
                    return defaultValue;
                }
            }
        }
        else
        {
            // A missing key is stored from the default through Set<T>, so a null default throws
            // there before anything is saved.
            Set<T>(key, defaultValue);
            return defaultValue;
        }

        // Could not parse, return default value
        return defaultValue;
    }

    public static void SetEnumArray<T>(PrefKeys key, T[] array)
    {
        // An empty array joins to an empty string, which the array getters read back as zero
        // elements.
        var arrayLength = array.Length;
        var stringArray = new string[arrayLength];

        for (var i = 0; i < arrayLength; i++)
        {
            // Converting an enum to string gives its member name, the form GetEnumArray parses.
            stringArray[i] = (string) Convert.ChangeType(array[i], typeof (string));
        }

        var stringValue = string.Join(ArraySeparator.ToString(), stringArray);
        SaveData(key, stringValue);
    }

    public static void SetInt(PrefKeys key, int value)
    {
        var stringValue = value.ToString();
        SaveData(key, stringValue);
    }

    public static void SetBool(PrefKeys key, bool value)
    {
        var stringValue = value.ToString();
        SaveData(key, stringValue);
    }

    public static void SetFloat(PrefKeys key, float value)
    {
        // Uses the current culture's format, which GetFloat must parse back with the same culture.
        var stringValue = value.ToString();
        SaveData(key, stringValue);
    }

    public static void SetLong(PrefKeys key, long value)
    {
        var stringValue = value.ToString();
        SaveData(key, stringValue);
    }

    public static void Set<T>(PrefKeys key, T value)
    {
        // Calls the parameterless ToString of the runtime type by reflection; a null value throws
        // before anything is saved.
        var stringValue = (string) value.GetType().GetMethod("ToString", Type.EmptyTypes).Invoke(value, null);
        SaveData(key, stringValue);
    }
}
