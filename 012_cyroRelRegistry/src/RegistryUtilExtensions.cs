/*
 * Converts between RegistryHive values and their regedit names, long such as HKEY_LOCAL_MACHINE or
 * short such as HKLM, and splits regedit path text into a hive and a subpath. Lookup tables map
 * each of the six listed hives both ways, and the reverse tables are built from the forward ones.
 * SplitRegEditName backs the RegistryPath string constructor and relies on the small path checks
 * at the end.
 */
using Microsoft.Win32;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;

namespace cyroRel.Registry
{
	public static class RegistryUtilExtensions
	{
		#region Hive Name conversion
		private static Dictionary<RegistryHive, string> _hiveMap = new Dictionary<RegistryHive, string>()
		{
			{ RegistryHive.ClassesRoot, "HKEY_CLASSES_ROOT" },
			{ RegistryHive.CurrentUser, "HKEY_CURRENT_USER" },
			{ RegistryHive.LocalMachine, "HKEY_LOCAL_MACHINE" },
			{ RegistryHive.Users, "HKEY_USERS" },
			{ RegistryHive.PerformanceData, "HKEY_PERFORMANCE_DATA" },
			{ RegistryHive.CurrentConfig, "HKEY_CURRENT_CONFIG" }
		};

		/// <summary>
		/// Built from _hiveMap so both directions stay in step. Its keys are upper-case, so a name
		/// must be upper-cased before lookup.
		/// </summary>
		private static Dictionary<string, RegistryHive> _hiveRevMap = _hiveMap.ToDictionary(k => k.Value, v => v.Key);

		private static Dictionary<RegistryHive, string> _shortHiveMap = new Dictionary<RegistryHive, string>()
		{
			{ RegistryHive.ClassesRoot, "HKCR" },
			{ RegistryHive.CurrentUser, "HKCU" },
			{ RegistryHive.LocalMachine, "HKLM" },
			{ RegistryHive.Users, "HKU" },
			{ RegistryHive.PerformanceData, "HKPD" },
			{ RegistryHive.CurrentConfig, "HKCC" }
		};

		private static Dictionary<string, RegistryHive> _shortHiveRevMap = _shortHiveMap.ToDictionary(k => k.Value, v => v.Key);

		public static string ToRegEditName(this RegistryHive hive, bool returnShortHive = false)
		{
			if (returnShortHive)
			{
				if (_shortHiveMap.TryGetValue(hive, out var k))
				{
					return k;
				}
			}
			else
			{
				if (_hiveMap.TryGetValue(hive, out var k))
				{
					return k;
				}
			}

			// A hive without an entry in the chosen table throws instead of falling back to the
			// other table.
			throw new NotImplementedException($"Unable to convert registry hive {hive} into name");
		}

		/// <summary>
		/// Null or empty input returns the default hive when one is given. Otherwise the name is
		/// matched case-insensitively against long names, then short names, so "hkcu" gives
		/// CurrentUser. Null input with no default becomes an empty string and throws.
		/// </summary>
		public static RegistryHive FromRegEditName(this string regEditName, RegistryHive? defaultHiveIfMissing = RegistryHive.LocalMachine) 
		{ 
			if(defaultHiveIfMissing != null && string.IsNullOrEmpty(regEditName)) 
			{
				return defaultHiveIfMissing.Value;
			}

			regEditName = regEditName?.ToUpperInvariant() ?? String.Empty;
		
			if (_hiveRevMap.TryGetValue(regEditName, out var k))
			{
				return k;
			}

			if (_shortHiveRevMap.TryGetValue(regEditName, out k))
			{
				return k;
			}

			throw new NotImplementedException("Unable to convert registry name " + regEditName + " into hive");
		}

		public static (RegistryHive Hive, string SubPath) SplitRegEditName(this string regEditPath, RegistryHive? defaultHiveIfMissing = RegistryHive.LocalMachine)
		{
			// The leading-backslash check runs on the raw text, before the brackets are removed.
			regEditPath.VerifyRegEditPathStart();

			// Remove RegEdit [brackets]
			if (regEditPath?.StartsWith(@"[") == true && regEditPath.EndsWith("]"))
			{
				regEditPath = regEditPath.Substring(1, regEditPath.Length - 2);
			}

			string regEditPathUpper = regEditPath?.ToUpperInvariant();

			// Long names are tried before short ones by prefix, and the matched prefix plus one
			// following backslash are cut off: "[HKEY_CURRENT_USER\Software\X]" gives CurrentUser
			// and "Software\X".
			foreach (var hive in _hiveMap)
			{
				if (regEditPathUpper?.StartsWith(hive.Value, StringComparison.OrdinalIgnoreCase) == true)
				{
					return (hive.Key, regEditPath?.Substring(hive.Value.Length).SplitDirectoryPrefix());
				}
			}

			foreach (var hive in _shortHiveMap)
			{
				if (regEditPathUpper?.StartsWith(hive.Value, StringComparison.OrdinalIgnoreCase) == true)
				{
					return (hive.Key, regEditPath?.Substring(hive.Value.Length).SplitDirectoryPrefix());
				}
			}

			// Text without a known prefix keeps all of its text as the subpath under the default
			// hive, so "Software\X" becomes LocalMachine and "Software\X". Null text gives an
			// empty subpath.
			if (defaultHiveIfMissing != null)
			{
				return (defaultHiveIfMissing.Value, regEditPath.SplitDirectoryPrefix());
			}

			// Without a default hive, unmatched text throws, and FormatPath shows null as <null>.
			throw new InvalidOperationException("Unable to convert registry path " + regEditPath.FormatPath() + " into hive and subPath: No default hive specified!");
		}

		internal static void VerifyRegEditPathStart(this string regEditPath)
		{
			if (regEditPath?.Length > 0 && '\\' == regEditPath[0])
			{
				throw new InvalidOperationException($"Invalid registry path {regEditPath.FormatPath()}: Path cannot start with '\\'!");
			}
		}


		internal static string FormatPath(this string regEditPath) => regEditPath == null ? "<null>" : $"'{regEditPath}'";

		/// <summary>
		/// Removes only one leading backslash, so a path starting with two keeps the second one;
		/// null becomes an empty string.
		/// </summary>
		private static string SplitDirectoryPrefix(this string regEditPath)
		{
			if (regEditPath?.Length > 0 && '\\' == regEditPath[0])
			{
				return regEditPath.Substring(1);
			}

			return regEditPath ?? String.Empty;
		}
		#endregion
	}
}
