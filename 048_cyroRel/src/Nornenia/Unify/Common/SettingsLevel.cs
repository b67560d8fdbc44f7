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
	// 066 ExportSettingsViewModel: a setting value taken over from a higher level (skipped like Default when exporting)
	Inherited = 0x200,
	// members cyroRel.Forms (003) names (ArchiveProcessor, AssignmentViewModel, DuplicatesViewModel, MainViewModel, SearchResultFullTextViewModel, SelectPreferredClientViewModel, SelectPreferredEmailViewModel)
	Server = 0x400,
	DBName = 0x800,
	Local = 0x1000,
	Application = 0x2000,
	Object = 0x8000,
}
