/*
 * Declares combinable mail visibility flags, where Default 0x50 equals SearchResult 0x10 plus
 * DocumentGrid 0x40.
 */
using System;

namespace Nornenia.Unify.Common;

[Flags]
public enum MailVisibility
{
	SearchResult = 0x10,
	DocumentGrid = 0x40,
	Default = 0x50,
	// members cyroRel.Forms (003) names (HeadersAndElementFormatManager)
	Export = 0x80,
}
