/*
 * Stores arrays and Vector3 values in PlayerPrefs by joining them into one string. Numbers and
 * bools are written in their default text form separated by '|'. Strings use a chosen separator
 * that defaults to newline. The getters split the string and convert each part back. Vector3 is
 * stored through the float array, and the overloads with defaults differ only when the key is
 * absent.
 */
using UnityEngine;
using System.Text;

// Supports storing of Vector3 and of bool, int, float and string arrays in PlayerPrefs

public static class PlayerPrefsX
{
    public static bool SetVector3(string key, Vector3 vector)
    {
        // A vector is stored as a three-float array; e.g. (1, 2, 0) becomes "1|2|0".
        return SetFloatArray(key, new[] { vector.x, vector.y, vector.z });
    }
    public static Vector3 GetVector3(string key)
    {
        float[] floatArray = GetFloatArray(key);
        // Fewer than three stored values, including a missing key, yields Vector3.zero instead of
        // an index error.
        if (floatArray.Length < 3)
        {
            return Vector3.zero;
        }
        return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
    }

    /// <summary>
    /// Sets the bool array.
    /// </summary>
    /// <returns><c>true</c>, if bool array was set, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    /// <param name="boolArray">Bool array.</param>
    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        // An empty array writes nothing and returns false, so the key keeps any earlier value.
        if (boolArray.Length == 0)
        {
            return false;
        }

        StringBuilder boolString = new StringBuilder();
        // The last element is appended after the loop so no trailing separator is written; e.g.
        // [true,false] becomes "True|False".
        for (int i = 0; i < boolArray.Length - 1; i++)
        {
            boolString.Append(boolArray[i]);
            boolString.Append("|");
        }
        boolString.Append(boolArray[boolArray.Length - 1]);

        // A PlayerPrefs failure is caught and reported as false rather than thrown.
        try
        {
            PlayerPrefs.SetString(key, boolString.ToString());
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the bool array.
    /// </summary>
    /// <returns>The bool array.</returns>
    /// <param name="key">Key.</param>
    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Each part goes through Convert.ToBoolean, which accepts the True/False text the
            // setter writes; any other text makes the conversion throw.
            string[] boolStringArray = PlayerPrefs.GetString(key).Split('|');
            bool[] boolResult = new bool[boolStringArray.Length];
            for (int i = 0; i < boolStringArray.Length; i++)
            {
                boolResult[i] = System.Convert.ToBoolean(boolStringArray[i]);
            }
            return boolResult;
        }

        // A missing key returns an empty array, never null.
        return new bool[0];
    }

    /// <summary>
    /// Gets the bool array.
    /// </summary>
    /// <returns>The bool array.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    /// <param name="defaultSize">Default size.</param>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        // When the key exists the stored array is returned as is, so its length can differ from
        // defaultSize.
        if (PlayerPrefs.HasKey(key))
        {
            return GetBoolArray(key);
        }
        else
        {
            // Only a missing key builds a fresh array of defaultSize copies of defaultValue; e.g.
            // (false, 3) gives [false,false,false].
            bool[] boolArray = new bool[defaultSize];

            // Fill the array based on supplied parameters
            for (int i = 0; i < defaultSize; i++)
            {
                boolArray[i] = defaultValue;
            }

            return boolArray;
        }
    }

    /// <summary>
    /// Sets the int array.
    /// </summary>
    /// <returns><c>true</c>, if int array was set, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    /// <param name="intArray">Int array.</param>
    public static bool SetIntArray(string key, params int[] intArray)
    {
        // Same empty check as the bool setter: nothing is written for a zero-length array.
        if (intArray.Length == 0)
        {
            return false;
        }

        StringBuilder intString = new StringBuilder();
        // For example, [3,10,7] is written as "3|10|7".
        for (int i = 0; i < intArray.Length - 1; i++)
        {
            intString.Append(intArray[i]);
            intString.Append("|");
        }
        intString.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, intString.ToString());
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the int array.
    /// </summary>
    /// <returns>The int array.</returns>
    /// <param name="key">Key.</param>
    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] intStringArray = PlayerPrefs.GetString(key).Split('|');
            int[] intResult = new int[intStringArray.Length];
            for (int i = 0; i < intStringArray.Length; i++)
            {
                // Convert.ToInt32 parses each part; a part that is not an integer throws.
                intResult[i] = System.Convert.ToInt32(intStringArray[i]);
            }
            return intResult;
        }

        return new int[0];
    }

    /// <summary>
    /// Gets the int array.
    /// </summary>
    /// <returns>The int array.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    /// <param name="defaultSize">Default size.</param>
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        // The stored array wins over the defaults whenever the key exists.
        if (PlayerPrefs.HasKey(key))
        {
            return GetIntArray(key);
        }
        else
        {
            // For example, defaultValue 5 and defaultSize 2 yields [5,5].
            int[] intArray = new int[defaultSize];

            // Fill the array based on supplied parameters
            for (int i = 0; i < defaultSize; i++)
            {
                intArray[i] = defaultValue;
            }

            return intArray;
        }
    }

    /// <summary>
    /// Sets the float array.
    /// </summary>
    /// <returns><c>true</c>, if float array was set, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    /// <param name="floatArray">Float array.</param>
    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
        {
            return false;
        }

        StringBuilder floatString = new StringBuilder();
        // Floats are appended in their default text form and read back with Convert.ToSingle, both
        // under the current culture.
        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            floatString.Append(floatArray[i]);
            floatString.Append("|");
        }
        // As in the other setters, the final value is appended alone so no trailing '|' is
        // written.
        floatString.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, floatString.ToString());
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the float array.
    /// </summary>
    /// <returns>The float array.</returns>
    /// <param name="key">Key.</param>
    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Each '|'-separated part is converted back in order, so the array length equals the
            // number of stored values.
            string[] floatStringArray = PlayerPrefs.GetString(key).Split('|');
            float[] floatResult = new float[floatStringArray.Length];
            for (int i = 0; i < floatStringArray.Length; i++)
            {
                floatResult[i] = System.Convert.ToSingle(floatStringArray[i]);
            }
            return floatResult;
        }

        // A missing key gives an empty array, which GetVector3 turns into Vector3.zero through its
        // length check.
        return new float[0];
    }

    /// <summary>
    /// Gets the float array.
    /// </summary>
    /// <returns>The float array.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    /// <param name="defaultSize">Default size.</param>
    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetFloatArray(key);
        }
        else
        {
            // Defaults apply only when the key is absent; e.g. (0.5f, 2) gives [0.5, 0.5].
            float[] floatArray = new float[defaultSize];

            // Fill the array based on supplied parameters
            for (int i = 0; i < defaultSize; i++)
            {
                floatArray[i] = defaultValue;
            }

            return floatArray;
        }
    }

    /// <summary>
    /// Sets the string array.
    /// </summary>
    /// <returns><c>true</c>, if string array was set, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    /// <param name="separator">Separator.</param>
    /// <param name="stringArray">String array.</param>
    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        // An empty string array is rejected before joining, returning false with nothing stored.
        if (stringArray.Length == 0)
        {
            return false;
        }

        try
        {
            // string.Join places the separator only between elements, so ["a","b"] with ',' stores
            // "a,b".
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets the string array.
    /// </summary>
    /// <returns><c>true</c>, if string array was set, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    /// <param name="stringArray">String array.</param>
    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // Uses newline as the separator, matching the one-argument getter.
        if (!SetStringArray(key, '\n', stringArray))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gets the string array.
    /// </summary>
    /// <returns>The string array.</returns>
    /// <param name="key">Key.</param>
    /// <param name="separator">Separator.</param>
    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Reading must use the same separator as writing; an element that itself contains the
            // separator comes back split into extra elements.
            return PlayerPrefs.GetString(key).Split(separator);
        }
        return new string[0];
    }

    /// <summary>
    /// Gets the string array.
    /// </summary>
    /// <returns>The string array.</returns>
    /// <param name="key">Key.</param>
    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Newline pairs with the setter that takes no separator, so values written that way
            // read back here.
            return PlayerPrefs.GetString(key).Split('\n');
        }
        return new string[0];
    }

    /// <summary>
    /// Gets the string array.
    /// </summary>
    /// <returns>The string array.</returns>
    /// <param name="key">Key.</param>
    /// <param name="separator">Separator.</param>
    /// <param name="defaultValue">Default value.</param>
    /// <param name="defaultSize">Default size.</param>
    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // A present key returns the split string regardless of defaultSize.
            return PlayerPrefs.GetString(key).Split(separator);
        }
        else
        {
            // When the key is absent, this builds an array of defaultSize filled with
            // defaultValue.
            string[] stringArray = new string[defaultSize];

            // Fill the array based on supplied parameters
            for (int i = 0; i < defaultSize; i++)
            {
                stringArray[i] = defaultValue;
            }

            return stringArray;
        }
    }

    /// <summary>
    /// Gets the string array.
    /// </summary>
    /// <returns>The string array.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    /// <param name="defaultSize">Default size.</param>
    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        // Delegates with newline, the same default separator as SetStringArray(key, values).
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }
}
