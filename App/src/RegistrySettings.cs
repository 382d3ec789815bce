/*
 * Stores named string settings under one current-user registry key, opened or created once when
 * the class is first used; lookups return an empty string and removals stay silent when anything
 * fails.
 */
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;

namespace App
{
    class RegistrySettings
    {
        public RegistrySettings()
        {
        }
        static RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(StringTable.GetString(3654) + AppConstants.Prefix);
        public static void SetSetting(string name, string value)
        {
            settingsKey.SetValue(name, value);
        }
        public static void RemoveSetting(string name)
        {
            try
            {
                settingsKey.DeleteValue(name);
            }
            catch
            { }
        }
        /// <summary>
        /// An absent value and a read error both yield "", indistinguishable from a stored empty
        /// string.
        /// </summary>
        public static string GetSetting(string name)
        {

            string d = "";
            try
            {
                if (settingsKey.GetValue(name) != null)
                {
                    d = settingsKey.GetValue(name).ToString();
                }
            }
            catch { }
            return d;
        }
    }
}
