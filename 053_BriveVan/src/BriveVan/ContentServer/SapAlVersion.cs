using System;

namespace BriveVan.ContentServer
{
	/// <summary>SAP ArchiveLink protocol version as sent in pVersion ("0045", "0046", "0047").</summary>
	public class SapAlVersion
	{
		public string Version { get; }

		public SapAlVersion(string version)
		{
			if (string.IsNullOrEmpty(version) || version.Length != 4 || !int.TryParse(version, out _))
				throw new FormatException("The ArchiveLink version '" + version + "' is not valid!");
			Version = version;
		}

		private int Number => int.Parse(Version);

		/// <summary>Version 0047 or later (attrsearch pattern separator '_' instead of '#').</summary>
		public bool Is47OrLater => Number >= 47;

		public static explicit operator SapAlVersion(string version) => version == null ? null : new SapAlVersion(version);

		public override string ToString() => Version;
	}
}
