using System;

namespace Nornenia.Unify.Common;

[Serializable]
[Flags]
public enum SettingsLevel
{
	/// <summary>
	/// Default is zero, meaning no bits are set. The other levels are single bits and can be
	/// combined.
	/// </summary>
	Default = 0,
	Admin = 1,
	Tenant = 2,
	Site = 4,
	Format = 8,
	Folder = 0x10,
	User = 0x20,
	UserSite = 0x40,
	UserFormat = 0x80,
	UserFolder = 0x100,
}
