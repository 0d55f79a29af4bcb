/*
 * Reads and writes named values in the current user's registry hive, under a key named after the
 * entry assembly.
 */
using System;
using System.Reflection;
using Microsoft.Win32;

namespace QUAMERA
{
    /// <summary>
    /// Valeurs du programme sous HKEY_CURRENT_USER\Software\nom du programme.
    /// </summary>
    public static class QUAMERARegistryFunctions
    {
        private static string applicationKey()
        {
            Assembly programme = Assembly.GetEntryAssembly();
            // When there is no entry assembly, the application domain's friendly name names the
            // key instead.
            return @"Software\" + (programme != null ? programme.GetName().Name : AppDomain.CurrentDomain.FriendlyName);
        }

        /// <summary>
        /// null quand la valeur n'existe pas.
        /// </summary>
        public static object loadValueFromHKCUApplication(string name)
        {
            // OpenSubKey opens the key read-only and gives null when the key does not exist, which
            // is checked below.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(applicationKey()))
            {
                return key == null ? null : key.GetValue(name);
            }
        }

        public static void saveValueToHKCUApplication(string name, object value)
        {
            // CreateSubKey opens the key for writing or creates it, so the first save makes the
            // key.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(applicationKey()))
            {
                key.SetValue(name, value);
            }
        }
    }
}
