using System;

namespace Nornenia.Unify.Common;

/// <summary>
/// Each visibility is one bit. The seven named bits OR'd together give 0x7F.
/// </summary>
[Flags]
public enum DocumentVisibility
{
	NewClassification = 1,
	EditClassification = 2,
	Properties = 4,
	DocumentToolTip = 8,
	SearchResult = 0x10,
	VersionGrid = 0x20,
	DocumentGrid = 0x40,
	/// <summary>
	/// Marked with error true, so any use fails to compile and default masks have to come from the
	/// builder.
	/// </summary>
	[Obsolete("Don't use this flag. Use VisibilityMaskBuilder.Build() to get the default value for an DocumentSetting", true)]
	Default = 0x7F,
	// members cyroRel.Forms (003) names (DocumentHistoryGrid.xaml, HeadersAndElementFormatManager, ModifyFieldViewModel, ViewModel.2)
	VisibleInViewAndEditRequired = 0x200,
	Grid = 0x400,
	Browse = 0x800,
	None = 0, // no flag set (0 was unused)
}
