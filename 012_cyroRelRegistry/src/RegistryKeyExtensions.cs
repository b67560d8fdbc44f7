/*
 * Extension helpers that open or create a key under its hive through IRegistryUtil, and that write
 * or delete a value on an IRegistryKey.
 */
using System.Security.AccessControl;
using Microsoft.Win32;

namespace cyroRel.Registry
{
    public static class RegistryKeyExtensions
    {
        public static IRegistryKey OpenExistingKey(this IRegistryUtil util, RegistryPath path, RegistryView view = RegistryView.Default, bool writable = false)
        {
            // The base key is disposed when the using block ends; the caller owns the returned
            // subkey.
            using (var hive = util.OpenBaseKey(path.Hive, view))
            {
                return hive.OpenSubKey(path.Path, writable);
            }
        }

        public static IRegistryKey OpenOrCreateKey(this IRegistryUtil util, RegistryPath path, RegistryView view = RegistryView.Default, bool writable = false)
        {
            using (var hive = util.OpenBaseKey(path.Hive, view))
            {
                return hive.CreateSubKey(path.Path, writable);
            }
        }

        /// <summary>
        /// Set the value of a registryKey (deletes value if null)
        /// </summary>
        public static IRegistryKey SaveValue(this IRegistryKey key, string valueName, object value = null, RegistryValueKind? kind = null)
        {
            // A null value deletes the named value. With a kind the value is written with that
            // kind, otherwise SetValue chooses it. The same key is returned so calls can be
            // chained.
            if (value == null)
            {
                key.DeleteValue(valueName);
            }
            else if (kind.HasValue)
            {
                key.SetValue(valueName, value, kind.Value);
            }
            else
            {
                key.SetValue(valueName, value);
            }

            return key;
        }
    }
}
