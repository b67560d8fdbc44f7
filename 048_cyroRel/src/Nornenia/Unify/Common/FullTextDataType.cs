/*
 * Declares full-text data types with the sparse explicit numbers 0, 3, 6, 8, 12 and 16.
 */
namespace Nornenia.Unify.Common;

public enum FulltextDataType
{
	Unknown = 0,
	Boolean = 3,
	DateTime = 6,
	Double = 8,
	Int64 = 12,
	String = 16
}
