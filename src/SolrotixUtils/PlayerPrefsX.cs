using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SolrotixUtils
{
    /// <summary>
    /// PlayerPrefs for the types it lacks, each kept under its own key in a plain form: a bool as
    /// the int 1 or 0, a long as its decimal string, an array as a comma-separated string
    /// ("1,4,7" for ints, "1,0,0" for bools).
    /// </summary>
    public static class PlayerPrefsX
    {
        private const char SEPARATOR = ',';

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        /// <summary>
        /// Any stored int other than 1 reads as false.
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetLong(string key, long value)
        {
            PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A missing key, or a stored string that is not a number, gives defaultValue.
        /// </summary>
        public static long GetLong(string key, long defaultValue)
        {
            string str = PlayerPrefs.GetString(key, "");
            long value;
            if (long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static void SetIntArray(string key, int[] values)
        {
            string[] parts = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
            }
            PlayerPrefs.SetString(key, string.Join(SEPARATOR.ToString(), parts));
        }

        /// <summary>
        /// A missing key gives an empty array; entries that are not numbers are left out.
        /// </summary>
        public static int[] GetIntArray(string key)
        {
            List<int> result = new List<int>();
            foreach (string part in Split(PlayerPrefs.GetString(key, "")))
            {
                int value;
                if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    result.Add(value);
                }
            }
            return result.ToArray();
        }

        public static void SetBoolArray(string key, bool[] values)
        {
            string[] parts = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parts[i] = values[i] ? "1" : "0";
            }
            PlayerPrefs.SetString(key, string.Join(SEPARATOR.ToString(), parts));
        }

        /// <summary>
        /// A stored array comes back at its stored length. A missing key (or a stored empty array)
        /// gives defaultSize entries of defaultValue: GameData gets 128 locked skins and 6 locked
        /// scenes on a fresh save.
        /// </summary>
        public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
        {
            string[] parts = Split(PlayerPrefs.GetString(key, ""));
            if (parts.Length == 0)
            {
                bool[] defaults = new bool[defaultSize];
                for (int i = 0; i < defaultSize; i++)
                {
                    defaults[i] = defaultValue;
                }
                return defaults;
            }

            bool[] result = new bool[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                result[i] = parts[i].Trim() == "1";
            }
            return result;
        }

        private static string[] Split(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new string[0];
            }
            return str.Split(SEPARATOR);
        }
    }
}
