using System;

namespace Nornenia.Unify.Common;

/// <summary>
/// The five named bits OR'd together give 0x1F.
/// </summary>
[Flags]
public enum ElementVisibility
{
	NewClassification = 1,
	EditClassification = 2,
	Properties = 4,
	ElementToolTip = 8,
	SearchResult = 0x10,
	[Obsolete("Don't use this flag. Use VisibilityMaskBuilder.Build() to get the default value for an ElementSetting", true)]
	Default = 0x1F,
	// members cyroRel.Forms (003) names (ClassificationDefaultElementViewModel, HeadersAndElementFormatManager, KidsGridView.xaml, ViewModel)
	None = 0, // no flag set (0 was unused)
	Show = 0x100,
	Grid = 0x200,
	Browse = 0x400,
}
