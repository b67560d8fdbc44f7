/*
 * Describes what a repository can do, as a record of flags, enums, one versioning string and two
 * nested option objects, each field starting from a default set here. Callers read or replace
 * values through plain get/set properties, and nothing is checked on set. PrintMembers,
 * GetHashCode, Equals and the copy constructor each walk the same nineteen fields in declaration
 * order. A new field therefore has to be added to all four, or copies, equality and text output
 * stop agreeing. Equality goes field by field through EqualityComparer.Default, and the nested
 * CreatablePropertyTypes in turn compares its HashSet by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using cyroRel.DORMELIA.CMIS.Common;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public record RepositoryCapabilities
{
	/// <summary>
	/// Starts true, like GetFolderTree and PWCUpdatable below; each bool field without an
	/// initializer starts false.
	/// </summary>
	private bool _capabilityGetDescendants = true;

	private bool _capabilityGetFolderTree = true;

	/// <summary>
	/// These initial choices apply only to new instances; a with-copy keeps whatever the source
	/// instance currently holds.
	/// </summary>
	private OrderByEnum _capabilityOrderBy = OrderByEnum.common;

	private ContentStreamUpdatability _capabilityContentStreamUpdatability = ContentStreamUpdatability.pwconly;

	/// <summary>
	/// No initializer, so this holds the enum's zero value, whichever member that is; the same goes
	/// for _capabilityRenditions and _capabilityJoin.
	/// </summary>
	private CapabilityChangesEnum _capabilityChanges;

	private CapabilityRenditionsEnum _capabilityRenditions;

	private CapabilityDeleteObjectEnum _capabilityDeleteObject = CapabilityDeleteObjectEnum.limited;

	/// <summary>
	/// Multifiling, unfiling and version-specific filing all start false because none has an
	/// initializer.
	/// </summary>
	private bool _capabilityMultifiling;

	private bool _capabilityUnfiling;

	private bool _capabilityVersionSpecificFiling;

	private bool _capabilityPWCUpdatable = true;

	private bool _capabilityPWCSearchable;

	private bool _capabilityAllVersionsSearchable = true;

	/// <summary>
	/// Kept as free text rather than an enum, so any string, including null, is accepted. It hashes
	/// and compares with the ordinal string comparer, so case matters: "Major" does not equal
	/// "major".
	/// </summary>
	private string _capabilityVersioning = "major";

	private CapabilityQueryEnum _capabilityQuery = CapabilityQueryEnum.metadataonly;

	private CapabilityJoinEnum _capabilityJoin;

	/// <summary>
	/// Each new RepositoryCapabilities builds its own CreatablePropertyTypes holding its own
	/// five-member set. Two freshly built instances therefore hold different HashSet objects.
	/// Because that record compares the set by reference, the two do not compare equal even though
	/// every other default matches.
	/// </summary>
	private CreatablePropertyTypes _capabilityCreatablePropertyTypes = new CreatablePropertyTypes
	{
		CanCreate = new HashSet<PropertyType>
		{
			PropertyType.integer,
			PropertyType.boolean,
			PropertyType.datetime,
			PropertyType.@decimal,
			PropertyType.@string
		}
	};

	/// <summary>
	/// Also built per instance; whether two default RepositoryCapabilities could ever be equal
	/// through this field depends on CapabilityNewTypeSettableAttributes' own Equals.
	/// </summary>
	private CapabilityNewTypeSettableAttributes _capabilityNewTypeSettableAttributes = new CapabilityNewTypeSettableAttributes
	{
		LocalName = true,
		Creatable = true,
		Fileable = true,
		Description = true
	};

	private CapabilityAclEnum _capabilityACL = CapabilityAclEnum.manage;

	/// <summary>
	/// Equals demands that both sides report the same contract. A record derived from this one
	/// overrides the property, so it never equals a plain RepositoryCapabilities even when all
	/// fields match. The contract's hash also seeds GetHashCode.
	/// </summary>
	protected virtual Type EqualityContract => typeof(RepositoryCapabilities);

	public bool CapabilityGetDescendants
	{
		get
		{
			return _capabilityGetDescendants;
		}
		set
		{
			_capabilityGetDescendants = value;
		}
	}

	public bool CapabilityGetFolderTree
	{
		get
		{
			return _capabilityGetFolderTree;
		}
		set
		{
			_capabilityGetFolderTree = value;
		}
	}

	/// <summary>
	/// Like all the accessors here, the setter stores any value as given, including a cast number
	/// that matches no defined member of the enum.
	/// </summary>
	public OrderByEnum CapabilityOrderBy
	{
		get
		{
			return _capabilityOrderBy;
		}
		set
		{
			_capabilityOrderBy = value;
		}
	}

	public ContentStreamUpdatability CapabilityContentStreamUpdatability
	{
		get
		{
			return _capabilityContentStreamUpdatability;
		}
		set
		{
			_capabilityContentStreamUpdatability = value;
		}
	}

	public CapabilityChangesEnum CapabilityChanges
	{
		get
		{
			return _capabilityChanges;
		}
		set
		{
			_capabilityChanges = value;
		}
	}

	public CapabilityRenditionsEnum CapabilityRenditions
	{
		get
		{
			return _capabilityRenditions;
		}
		set
		{
			_capabilityRenditions = value;
		}
	}

	public CapabilityDeleteObjectEnum CapabilityDeleteObject
	{
		get
		{
			return _capabilityDeleteObject;
		}
		set
		{
			_capabilityDeleteObject = value;
		}
	}

	public bool CapabilityMultifiling
	{
		get
		{
			return _capabilityMultifiling;
		}
		set
		{
			_capabilityMultifiling = value;
		}
	}

	public bool CapabilityUnfiling
	{
		get
		{
			return _capabilityUnfiling;
		}
		set
		{
			_capabilityUnfiling = value;
		}
	}

	public bool CapabilityVersionSpecificFiling
	{
		get
		{
			return _capabilityVersionSpecificFiling;
		}
		set
		{
			_capabilityVersionSpecificFiling = value;
		}
	}

	public bool CapabilityPWCUpdatable
	{
		get
		{
			return _capabilityPWCUpdatable;
		}
		set
		{
			_capabilityPWCUpdatable = value;
		}
	}

	public bool CapabilityPWCSearchable
	{
		get
		{
			return _capabilityPWCSearchable;
		}
		set
		{
			_capabilityPWCSearchable = value;
		}
	}

	public bool CapabilityAllVersionsSearchable
	{
		get
		{
			return _capabilityAllVersionsSearchable;
		}
		set
		{
			_capabilityAllVersionsSearchable = value;
		}
	}

	/// <summary>
	/// The setter stores the string unchanged; nothing keeps it to a known versioning value or away
	/// from null.
	/// </summary>
	public string CapabilityVersioning
	{
		get
		{
			return _capabilityVersioning;
		}
		set
		{
			_capabilityVersioning = value;
		}
	}

	public CapabilityQueryEnum CapabilityQuery
	{
		get
		{
			return _capabilityQuery;
		}
		set
		{
			_capabilityQuery = value;
		}
	}

	public CapabilityJoinEnum CapabilityJoin
	{
		get
		{
			return _capabilityJoin;
		}
		set
		{
			_capabilityJoin = value;
		}
	}

	/// <summary>
	/// Assigning another instance's object makes both records share it. A null value is allowed:
	/// PrintMembers then appends nothing for it, and hashing counts it as 0.
	/// </summary>
	public CreatablePropertyTypes CapabilityCreatablePropertyTypes
	{
		get
		{
			return _capabilityCreatablePropertyTypes;
		}
		set
		{
			_capabilityCreatablePropertyTypes = value;
		}
	}

	public CapabilityNewTypeSettableAttributes CapabilityNewTypeSettableAttributes
	{
		get
		{
			return _capabilityNewTypeSettableAttributes;
		}
		set
		{
			_capabilityNewTypeSettableAttributes = value;
		}
	}

	public CapabilityAclEnum CapabilityACL
	{
		get
		{
			return _capabilityACL;
		}
		set
		{
			_capabilityACL = value;
		}
	}

	/// <summary>
	/// Produces text such as "RepositoryCapabilities { CapabilityGetDescendants = True, ...
	/// CapabilityACL = manage }". Because this PrintMembers returns true, a space is written before
	/// the closing brace.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("RepositoryCapabilities");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// EnsureSufficientExecutionStack throws InsufficientExecutionStackException when the stack is
	/// nearly used up, which stops the nested ToString calls for the option objects from recursing
	/// without limit.
	/// </summary>
	protected virtual bool PrintMembers(StringBuilder builder)
	{
		global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append("CapabilityGetDescendants = ");
		// bool.ToString gives "True" or "False". An enum's ToString gives the member name, or the
		// number when the value matches no member.
		builder.Append(CapabilityGetDescendants.ToString());
		builder.Append(", CapabilityGetFolderTree = ");
		builder.Append(CapabilityGetFolderTree.ToString());
		builder.Append(", CapabilityOrderBy = ");
		builder.Append(CapabilityOrderBy.ToString());
		builder.Append(", CapabilityContentStreamUpdatability = ");
		builder.Append(CapabilityContentStreamUpdatability.ToString());
		builder.Append(", CapabilityChanges = ");
		builder.Append(CapabilityChanges.ToString());
		builder.Append(", CapabilityRenditions = ");
		builder.Append(CapabilityRenditions.ToString());
		builder.Append(", CapabilityDeleteObject = ");
		builder.Append(CapabilityDeleteObject.ToString());
		builder.Append(", CapabilityMultifiling = ");
		builder.Append(CapabilityMultifiling.ToString());
		builder.Append(", CapabilityUnfiling = ");
		builder.Append(CapabilityUnfiling.ToString());
		builder.Append(", CapabilityVersionSpecificFiling = ");
		builder.Append(CapabilityVersionSpecificFiling.ToString());
		builder.Append(", CapabilityPWCUpdatable = ");
		builder.Append(CapabilityPWCUpdatable.ToString());
		builder.Append(", CapabilityPWCSearchable = ");
		builder.Append(CapabilityPWCSearchable.ToString());
		builder.Append(", CapabilityAllVersionsSearchable = ");
		builder.Append(CapabilityAllVersionsSearchable.ToString());
		builder.Append(", CapabilityVersioning = ");
		// Appended as the raw string, so a null value leaves nothing after the equals sign.
		builder.Append(CapabilityVersioning);
		builder.Append(", CapabilityQuery = ");
		builder.Append(CapabilityQuery.ToString());
		builder.Append(", CapabilityJoin = ");
		builder.Append(CapabilityJoin.ToString());
		builder.Append(", CapabilityCreatablePropertyTypes = ");
		// Append(object) calls the nested record's ToString, which nests "CreatablePropertyTypes {
		// CanCreate = ... }" inside this text; a null reference appends nothing.
		builder.Append(CapabilityCreatablePropertyTypes);
		builder.Append(", CapabilityNewTypeSettableAttributes = ");
		builder.Append(CapabilityNewTypeSettableAttributes);
		builder.Append(", CapabilityACL = ");
		builder.Append(CapabilityACL.ToString());
		// Returning true tells ToString, and any derived PrintMembers, that members were written,
		// so they add their separator.
		return true;
	}

	public override int GetHashCode()
	{
		// Folds the contract hash and then each field in declaration order as h = h * -1521134295
		// + fieldHash. With the defaults, the second step is h1 * -1521134295 + 1, because
		// GetDescendants is true and true hashes to 1; each false field adds 0. Reordering fields
		// changes the result, and a null string or reference field contributes 0.
		return ((((((((((((((((((global::System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityGetDescendants)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityGetFolderTree)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<OrderByEnum>.Default.GetHashCode(_capabilityOrderBy)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<ContentStreamUpdatability>.Default.GetHashCode(_capabilityContentStreamUpdatability)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityChangesEnum>.Default.GetHashCode(_capabilityChanges)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityRenditionsEnum>.Default.GetHashCode(_capabilityRenditions)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityDeleteObjectEnum>.Default.GetHashCode(_capabilityDeleteObject)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityMultifiling)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityUnfiling)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityVersionSpecificFiling)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityPWCUpdatable)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityPWCSearchable)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_capabilityAllVersionsSearchable)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_capabilityVersioning)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityQueryEnum>.Default.GetHashCode(_capabilityQuery)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityJoinEnum>.Default.GetHashCode(_capabilityJoin)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CreatablePropertyTypes>.Default.GetHashCode(_capabilityCreatablePropertyTypes)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityNewTypeSettableAttributes>.Default.GetHashCode(_capabilityNewTypeSettableAttributes)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<CapabilityAclEnum>.Default.GetHashCode(_capabilityACL);
	}

	public virtual bool Equals(RepositoryCapabilities other)
	{
		// Returns true at once for the same reference and rejects null. It then compares the
		// contract and every field with EqualityComparer<T>.Default, stopping at the first
		// mismatch. The nested option objects use their own Equals, so CreatablePropertyTypes ends
		// up comparing set references.
		return (object)this == other || ((object)other != null && EqualityContract == other.EqualityContract && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityGetDescendants, other._capabilityGetDescendants) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityGetFolderTree, other._capabilityGetFolderTree) && global::System.Collections.Generic.EqualityComparer<OrderByEnum>.Default.Equals(_capabilityOrderBy, other._capabilityOrderBy) && global::System.Collections.Generic.EqualityComparer<ContentStreamUpdatability>.Default.Equals(_capabilityContentStreamUpdatability, other._capabilityContentStreamUpdatability) && global::System.Collections.Generic.EqualityComparer<CapabilityChangesEnum>.Default.Equals(_capabilityChanges, other._capabilityChanges) && global::System.Collections.Generic.EqualityComparer<CapabilityRenditionsEnum>.Default.Equals(_capabilityRenditions, other._capabilityRenditions) && global::System.Collections.Generic.EqualityComparer<CapabilityDeleteObjectEnum>.Default.Equals(_capabilityDeleteObject, other._capabilityDeleteObject) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityMultifiling, other._capabilityMultifiling) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityUnfiling, other._capabilityUnfiling) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityVersionSpecificFiling, other._capabilityVersionSpecificFiling) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityPWCUpdatable, other._capabilityPWCUpdatable) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityPWCSearchable, other._capabilityPWCSearchable) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_capabilityAllVersionsSearchable, other._capabilityAllVersionsSearchable) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_capabilityVersioning, other._capabilityVersioning) && global::System.Collections.Generic.EqualityComparer<CapabilityQueryEnum>.Default.Equals(_capabilityQuery, other._capabilityQuery) && global::System.Collections.Generic.EqualityComparer<CapabilityJoinEnum>.Default.Equals(_capabilityJoin, other._capabilityJoin) && global::System.Collections.Generic.EqualityComparer<CreatablePropertyTypes>.Default.Equals(_capabilityCreatablePropertyTypes, other._capabilityCreatablePropertyTypes) && global::System.Collections.Generic.EqualityComparer<CapabilityNewTypeSettableAttributes>.Default.Equals(_capabilityNewTypeSettableAttributes, other._capabilityNewTypeSettableAttributes) && global::System.Collections.Generic.EqualityComparer<CapabilityAclEnum>.Default.Equals(_capabilityACL, other._capabilityACL));
	}

	/// <summary>
	/// Used when a with expression copies the record. Each field is copied as is, so the copy and
	/// the original share the same CreatablePropertyTypes and CapabilityNewTypeSettableAttributes
	/// objects. A change made through CapabilityCreatablePropertyTypes.CanCreate on one is
	/// therefore seen by the other, while assigning a new value to a property of either stays
	/// local.
	/// </summary>
	protected RepositoryCapabilities(RepositoryCapabilities original)
	{
		_capabilityGetDescendants = original._capabilityGetDescendants;
		_capabilityGetFolderTree = original._capabilityGetFolderTree;
		_capabilityOrderBy = original._capabilityOrderBy;
		_capabilityContentStreamUpdatability = original._capabilityContentStreamUpdatability;
		_capabilityChanges = original._capabilityChanges;
		_capabilityRenditions = original._capabilityRenditions;
		_capabilityDeleteObject = original._capabilityDeleteObject;
		_capabilityMultifiling = original._capabilityMultifiling;
		_capabilityUnfiling = original._capabilityUnfiling;
		_capabilityVersionSpecificFiling = original._capabilityVersionSpecificFiling;
		_capabilityPWCUpdatable = original._capabilityPWCUpdatable;
		_capabilityPWCSearchable = original._capabilityPWCSearchable;
		_capabilityAllVersionsSearchable = original._capabilityAllVersionsSearchable;
		_capabilityVersioning = original._capabilityVersioning;
		_capabilityQuery = original._capabilityQuery;
		_capabilityJoin = original._capabilityJoin;
		_capabilityCreatablePropertyTypes = original._capabilityCreatablePropertyTypes;
		_capabilityNewTypeSettableAttributes = original._capabilityNewTypeSettableAttributes;
		_capabilityACL = original._capabilityACL;
	}

	/// <summary>
	/// Relies on the field initializers above for every default; nothing else runs.
	/// </summary>
	public RepositoryCapabilities()
	{
	}
}
