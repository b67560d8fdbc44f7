/*
 * Requires implementers to expose one read-write boolean, IsMultiple.
 */
namespace Nornenia.Unify.Common;

public interface IExtraAttributeIsMultiple
{
	bool IsMultiple { get; set; }
}
