namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// none is the default value 0, so an unset value includes no relationships.
/// </summary>
public enum IncludeRelationship
{
	none,
	/// <summary>IncludeRelationship.source, RelationshipDirection.source</summary>
	source,
	/// <summary>IncludeRelationship.target, RelationshipDirection.target </summary>
	target,
	/// <summary>IncludeRelationship.both, RelationshipDirection.either </summary>
	both
}
