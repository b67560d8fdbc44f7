/*
 * Four versioning states with implicit values; none is 0, the default.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum VersioningState
{
	none,
	checkedout,
	major,
	minor
}
