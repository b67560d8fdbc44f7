/*
 * Holds a field name, an optional common name and a search term as a data-contract value whose
 * equality covers all three strings. Both equality operators and Equals(object) lead into the
 * typed Equals, and GetHashCode uses the same three fields, so equal filters give equal hashes as
 * dictionary keys or set members.
 */
using System.Runtime.Serialization;
namespace Nornenia.Unify.Common;

[DataContract]
public class ContextorFilter
{
    /// <summary>
    /// Leaves FieldCommonName null, so this filter equals another only if that one's
    /// FieldCommonName is also null.
    /// </summary>
    public ContextorFilter(string fieldName, string term)
    {
        FieldName = fieldName;
        Term = term;
    }

    public ContextorFilter(string fieldName, string fieldCommonName, string term)
    {
        FieldName = fieldName;
        FieldCommonName = fieldCommonName;
        Term = term;
    }

    [DataMember]
    public string FieldName { get; set; }

    [DataMember]
    public string Term { get; set; }

    [DataMember]
    public string FieldCommonName { get; set; }

    public override string ToString()
    {
        return string.Format("{0}: FieldName='{1}', Term='{2}', FieldCommonName='{3}'", "ContextorFilter", FieldName.ToStringEx(), Term.ToStringEx(), FieldCommonName.ToStringEx());
    }

    public bool Equals(ContextorFilter toCompare)
    {
        // The cast to object forces a reference comparison; using == here would call the
        // overloaded operator, which calls back into this method.
        if ((object)toCompare == null)
        {
            return false;
        }
        if (FieldName == toCompare.FieldName && Term == toCompare.Term)
        {
            return FieldCommonName == toCompare.FieldCommonName;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        // A non-ContextorFilter argument becomes null here, which the typed overload turns into
        // false.
        ContextorFilter contextorFilter = obj as ContextorFilter;
        return Equals(contextorFilter);
    }

    public static bool operator ==(ContextorFilter emp1, ContextorFilter emp2)
    {
        if ((object)emp1 == null && (object)emp2 == null)
        {
            return true;
        }
        if ((object)emp1 == null)
        {
            return false;
        }
        if ((object)emp2 == null)
        {
            return false;
        }
        if ((object)emp1 == emp2)
        {
            return true;
        }
        return emp1.Equals(emp2);
    }

    public static bool operator !=(ContextorFilter emp1, ContextorFilter emp2)
    {
        if ((object)emp1 == null && (object)emp2 == null)
        {
            return false;
        }
        if ((object)emp1 == null)
        {
            return true;
        }
        if ((object)emp2 == null)
        {
            return true;
        }
        if ((object)emp1 == emp2)
        {
            return false;
        }
        return !emp1.Equals(emp2);
    }

    public override int GetHashCode()
    {
        // Plain XOR, so swapped values give the same hash: FieldName "a" with Term "b" hashes like
        // FieldName "b" with Term "a", though the two filters are not equal.
        return cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(FieldName) ^ cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(Term) ^ cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(FieldCommonName);
    }
}
