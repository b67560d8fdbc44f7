/*
 * Holds the set of property types that may be created, as a record whose equality, hashing, text
 * form and copying all go through its one HashSet reference. HashSet does not override Equals, so
 * two instances are equal only when they share the same set object, not when their sets merely
 * hold the same members. A with-copy shares the set too, so an edit to CanCreate through either
 * copy shows in both.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using cyroRel.DORMELIA.CMIS.Common;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public record CreatablePropertyTypes
{
	private HashSet<PropertyType> _canCreate;

	protected virtual Type EqualityContract => typeof(CreatablePropertyTypes);

	public HashSet<PropertyType> CanCreate
	{
		get
		{
			return _canCreate;
		}
		set
		{
			_canCreate = value;
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("CreatablePropertyTypes");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected virtual bool PrintMembers(StringBuilder builder)
	{
		global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append("CanCreate = ");
		// Append(object) writes the set's own ToString, which for HashSet is its type name rather
		// than its members; a null set appends nothing.
		builder.Append(CanCreate);
		return true;
	}

	public override int GetHashCode()
	{
		// Seeds with the contract's hash, then h * -1521134295 + the set's reference-based hash; a
		// null set adds 0.
		return global::System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + global::System.Collections.Generic.EqualityComparer<HashSet<PropertyType>>.Default.GetHashCode(_canCreate);
	}

	public virtual bool Equals(CreatablePropertyTypes other)
	{
		return (object)this == other || ((object)other != null && EqualityContract == other.EqualityContract && global::System.Collections.Generic.EqualityComparer<HashSet<PropertyType>>.Default.Equals(_canCreate, other._canCreate));
	}

	protected CreatablePropertyTypes(CreatablePropertyTypes original)
	{
		_canCreate = original._canCreate;
	}

	public CreatablePropertyTypes()
	{
	}
}
