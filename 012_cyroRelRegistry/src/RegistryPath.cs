/*
 * Immutable registry location made of a hive and a subpath, with conversion to and from
 * regedit-style text and equality that ignores the case of the path.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Linq;

namespace cyroRel.Registry
{
	public sealed class RegistryPath : IEquatable<RegistryPath>
	{
		public RegistryPath(RegistryHive hive, string path) 
		{
			this.Hive = hive;
			this.Path = path ?? String.Empty;
			// This constructor rejects a path with a leading backslash, while the string
			// constructor strips one instead.
			this.Path.VerifyRegEditPathStart();
		}

		public RegistryPath(string regEditPath, RegistryHive? defaultHiveIfMissing = RegistryHive.LocalMachine)
		{
			(RegistryHive hive, string subPath) = regEditPath.SplitRegEditName(defaultHiveIfMissing);
			this.Hive = hive;
			this.Path = subPath;
		}

		public RegistryHive Hive { get; }

		public string Path { get; }

		public string GetRegEditPath(bool returnShortHive = false)
		{
			// Path.Combine joins with the platform separator, so on Windows LocalMachine and
			// Software\X give HKLM\Software\X; an empty path gives just the hive name.
			return System.IO.Path.Combine(Hive.ToRegEditName(returnShortHive), this.Path);
		}

		public override string ToString() => $"RegistryPath({this.GetRegEditPath(returnShortHive: true)})";

		public RegistryPath Combine(params string[] subPaths)
		{
			if (subPaths?.Any() ?? false)
			{
				// Returns the same instance when no subpaths are given or combining leaves the
				// path unchanged, for example when only empty strings are passed.
				string combinedPath = System.IO.Path.Combine(new[] { Path }.Concat(subPaths).ToArray());
				if (!combinedPath.Equals(Path, StringComparison.Ordinal))
				{
					return new RegistryPath(Hive, combinedPath);
				}
			}

			return this;
		}

		public override bool Equals(object obj) => Equals(obj as RegistryPath);

		public bool Equals(RegistryPath registryPath)
		{
			if (registryPath == null)
				return false;
			// Hive must match exactly, while the path is compared ignoring case, which is why the
			// hash uses the upper-cased path.
			return object.Equals(this.Hive, registryPath.Hive) && string.Equals(this.Path, registryPath.Path, StringComparison.InvariantCultureIgnoreCase);
		}

		public override int GetHashCode()
		{
			int d = ROL(SafeGetHashCode(this.Hive), 1)
						^ ROL(SafeGetHashCode(this.Path.ToUpperInvariant()), 2);
			return d;
		}
		
		public static bool operator ==(RegistryPath left, RegistryPath right) => Equals(left, right);
		
		public static bool operator !=(RegistryPath left, RegistryPath right) => !Equals(left, right);

		private static int SafeGetHashCode(object value)
		{
			return value?.GetHashCode() ?? 0;
		}

		private static int ROL(int value, int count)
		{
			uint bits = (uint)value;
			// Rotates left: bits shifted out at the top come back at the bottom.
			return (int)((bits << count) | (bits >> (32 - count)));
		}
	}
}
