/*
 * Captures a file's full path, size and last UTC write time at construction, so later snapshots of
 * the same or another file can be compared without touching the disk again. Equality needs all
 * three values to match. Ordering compares path, then length, then write time.
 */
using System;
using System.IO;

namespace cyroRel.Registry.RegFile
{
	public class RegFileInfo : IEquatable<RegFileInfo>, IComparable
	{
		public RegFileInfo(FileInfo fileInfo)
		{
			this.FullName = fileInfo.FullName;
			this.Length = fileInfo.Length;
			this.LastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
		}

		public string FullName { get; }

		public long Length { get; }

		public DateTime LastWriteTimeUtc { get; }

		public bool Equals(RegFileInfo other)
		{
			if (other is null)
			{
				return false;
			}

			if (this.FullName != other.FullName ||
				this.Length != other.Length ||
				this.LastWriteTimeUtc != other.LastWriteTimeUtc)
			{
				return false;
			}

			return true;
		}

		public override bool Equals(object obj) => this.Equals(obj as RegFileInfo);

		public override int GetHashCode()
		{
			return this.FullName.GetHashCode() >> 1
				^ this.Length.GetHashCode() >> 2
				^ this.LastWriteTimeUtc.GetHashCode() >> 3;
		}

		public static bool operator !=(RegFileInfo left, RegFileInfo right) => !object.Equals(left, right);

		public static bool operator ==(RegFileInfo left, RegFileInfo right) => left is null ? right is null : left.Equals(right);

		/// <summary>
		/// A null or non-RegFileInfo argument makes other null, and string.CompareTo(null) returns
		/// a positive value, so any instance sorts above null.
		/// </summary>
		public int CompareTo(object obj) 
		{
			var other = obj as RegFileInfo;

			int cmp = this.FullName.CompareTo(other?.FullName);
			if (cmp != 0)
			{
				return cmp;
			}

			cmp = this.Length.CompareTo(other?.Length);
			if (cmp != 0)
			{
				return cmp;
			}

			cmp = this.LastWriteTimeUtc.CompareTo(other?.LastWriteTimeUtc);
			if (cmp != 0)
			{
				return cmp;
			}

			return 0;
		}

		/// <summary>
		/// Because of that, a non-null left is greater than a null right, which lets the first file
		/// found replace an empty current file.
		/// </summary>
		public static bool operator >(RegFileInfo left, RegFileInfo right) => left is null ? false : (left.CompareTo(right) > 0);

		public static bool operator <(RegFileInfo left, RegFileInfo right) => left is null ? false : (left.CompareTo(right) < 0);
	}
}
