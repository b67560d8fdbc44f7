/*
 * Names twelve filter operators, numbered implicitly from NotSet at 0 to Between at 11.
 */
namespace Nornenia.Unify.Common;

public enum DocListFilterOperator
{
	NotSet,
	Equal,
	Greater,
	GreaterOrEqual,
	Less,
	LessOrEqual,
	Like,
	Contains,
	StartsWith,
	EndsWith,
	In,
	Between
}
