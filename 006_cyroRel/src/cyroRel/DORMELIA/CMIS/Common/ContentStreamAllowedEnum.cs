/*
 * Three levels for allowing a content stream, numbered 0 to 2.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum ContentStreamAllowedEnum
{
	notallowed = 0,

	allowed = 1,

	required = 2
}
