/*
 * Stores strings by key in Xamarin.Essentials Preferences. Save returns false instead of throwing,
 * and Load returns an empty string for unknown keys.
 */
using System;
using Xamarin.Essentials;

namespace sollaRia
{
    public static class PersistentStorage
    {
        public static bool Save(string key, string value)
        {
            try
            {
                Preferences.Set(key, value);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public static string Load(string key)
        {
            // A missing key and a saved empty value both load as "".
            return Preferences.Get(key, string.Empty);
        }

        public static void Clear()
        {
            // Clears every key in the default preferences store.
            Preferences.Clear();
        }

        public static void Remove(string key)
        {
            Preferences.Remove(key);
        }
    }
}
