using System;

namespace Nornenia.Unify.Common;

/// <summary>
/// Numbering differs from DocumentField, for example Text1 is 17 here and 24 there, so never cast
/// between the two enums.
/// </summary>
public enum ElementField
{
	NotSet = 0,
	Id = 1,
	SiteId = 2,
	ImportName = 3,
	Deleted = 4,
	WebDavName = 5,
	ElementType = 6,
	CreatorId = 7,
	CreationDate = 8,
	ModifiedDate = 9,
	Description = 10,
	ParentId = 12,
	ShareId = 13,
	ImageEID = 15,
	FormatId = 16,
	Text1 = 17,
	Text2 = 18,
	Text3 = 19,
	Text4 = 20,
	Text5 = 21,
	Text6 = 22,
	Text7 = 23,
	Text8 = 24,
	Text9 = 25,
	Text10 = 26,
	Text11 = 27,
	Text12 = 28,
	Text13 = 29,
	Text14 = 30,
	Text15 = 31,
	Number1 = 32,
	Number2 = 33,
	Number3 = 34,
	Number4 = 35,
	Number5 = 36,
	Number6 = 37,
	Number7 = 38,
	Number8 = 39,
	Number9 = 40,
	Number10 = 41,
	Number11 = 42,
	Number12 = 43,
	Number13 = 44,
	Number14 = 45,
	Number15 = 46,
	Date1 = 47,
	Date2 = 48,
	Date3 = 49,
	Date4 = 50,
	Date5 = 51,
	Date6 = 52,
	Date7 = 53,
	Date8 = 54,
	Date9 = 55,
	Date10 = 56,
	[Obsolete("Use CustomStatus")]
	IconOverlay = 57,
	ItemUri = 58,
	Image = 59,
	ImagePath = 60,
	CreatorName = 61,
	ModifiedId = 62,
	ModifiedName = 63,
	/// <summary>
	/// Marked with error true, so referencing it no longer compiles, but the number 64 stays
	/// reserved.
	/// </summary>
	[Obsolete("Not supported anymore", true)]
	ParentWebDavName = 64,
	ItemStatus = 65,
	CustomStatus = 66,
	FileSize = 67,
	DisplayPath = 68,
	// members 035 (Extensions, ItemsFetcher) uses: new fields take new numbers, the others are older names of existing fields
	Virtual = 69,
	Name = 70,
	DisplayName = 71,
	Rank = 72,
	WorkItemID = 73,
	ParentWorkItemID = 74,
}
