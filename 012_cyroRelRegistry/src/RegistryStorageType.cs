using System;

namespace cyroRel.Registry
{
	/// <summary>
	/// The value types of a .reg file, numbered as the REG_* types that "hex(n):" names.
	/// </summary>
	public enum RegistryStorageType
	{
		None = 0,
		String = 1,
		ExpandString = 2,
		Binary = 3,
		DWord = 4,
		DWordBigEndian = 5,
		Link = 6,
		MultiString = 7,
		ResourceList = 8,
		FullResourceDescriptor = 9,
		ResourceRequirementsList = 10,
		QWord = 11,
	}

	public static class RegistryStorageTypeMapper
	{
		/// <summary>
		/// Types without a RegistryValueKind give Unknown; their data is kept as bytes.
		/// </summary>
		public static RegistryValueKind ToRegistryValueKind(RegistryStorageType storageType)
		{
			switch (storageType)
			{
				case RegistryStorageType.None: return RegistryValueKind.None;
				case RegistryStorageType.String: return RegistryValueKind.String;
				case RegistryStorageType.ExpandString: return RegistryValueKind.ExpandString;
				case RegistryStorageType.Binary: return RegistryValueKind.Binary;
				case RegistryStorageType.DWord: return RegistryValueKind.DWord;
				case RegistryStorageType.MultiString: return RegistryValueKind.MultiString;
				case RegistryStorageType.QWord: return RegistryValueKind.QWord;
				default: return RegistryValueKind.Unknown;
			}
		}
	}
}
